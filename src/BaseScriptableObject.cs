#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class ScriptableObjectIdAttribute : PropertyAttribute { }

public class BaseScriptableObject : ScriptableObject
{
    [ScriptableObjectId]
    public string guid;

    private bool IsGUIDUnique()
    {
        BaseScriptableObject[] assets = Resources.FindObjectsOfTypeAll<BaseScriptableObject>();
        foreach(var asset in assets)
        {
            if(asset != this && asset.guid == this.guid)
            {
                return false;
            }
        }

        return true;
    }
}

/// <summary>
/// Inspector Override
/// </summary>
#if UNITY_EDITOR
[CustomPropertyDrawer(typeof(ScriptableObjectIdAttribute))]
public class ScriptableObjectIdDrawer : PropertyDrawer
{
    bool firstGui = true; 
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
        EditorGUI.BeginProperty(position, label, property);
        string objectPath = AssetDatabase.GetAssetPath(property.serializedObject.targetObject);
        bool isAsset = !string.IsNullOrEmpty(objectPath);
        if (property.type == "string" && isAsset)
        {
            if (property.stringValue == "")
            {
                Event e = Event.current;
                property.stringValue = System.Guid.NewGuid().ToString();
                GUI.changed = true;
                property.serializedObject.ApplyModifiedProperties();
                e.Use();
                firstGui = false;
                EditorGUI.EndProperty();
                return;
            }
            GUIStyle style = new GUIStyle(EditorStyles.label);
            style.normal.textColor = Color.grey;
            style.alignment = TextAnchor.MiddleCenter;
            EditorGUI.LabelField(position, property.stringValue, style);
            EditorGUI.EndProperty();

            return;
        }

        GUI.enabled = false;
        EditorGUI.LabelField(position, "This works on string Properties. :D - ID will be set on asset guest");
        GUI.enabled = true;
        EditorGUI.EndProperty();
    }
}
#endif
