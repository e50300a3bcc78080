using System;
using UnityEngine;
using UnityEngine.UI;

namespace Inventory
{
    public class InventoryFilterButton : MonoBehaviour
    {
        private Type _filterType;
        private Button button;
        private Color defaultColor; // Guardamos el color original

        private void Awake()
        {
            button = GetComponent<Button>();
            // Captured before any SetSelected call, so deselecting restores the original normal
            // colour.
            defaultColor = button.colors.normalColor; // Guardamos el color original
        }

        public void Initialize(Type filterType, Action<Type, InventoryFilterButton> onClickAction)
        {
            _filterType = filterType;
            // Each call adds another listener, so initializing twice fires the callback twice per
            // click.
            button.onClick.AddListener(() => onClickAction(_filterType, this));
        }

        public void SetSelected(bool isSelected)
        {
            // Cambiar el color del botón para que luzca seleccionado
            ColorBlock colors = button.colors;
            
            // ColorBlock is a struct, so the modified copy only takes effect when it is assigned
            // back.
            if(isSelected)
                colors.normalColor = colors.selectedColor; // Cambiar el color cuando está seleccionado
            else
                colors.normalColor = defaultColor; // Restaurar el color original

            button.colors = colors;
        }
    }
}
