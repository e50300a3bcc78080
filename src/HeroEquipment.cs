/*
 * Holds the hero's equipped items per body slot, as loaded from the REST API. The single instance
 * is created when the class is first used, and its constructor starts an asynchronous GET. Until
 * the response is handled, callers see an empty dictionary and a null weapon, and
 * OnEquipmentUpdated fires once the items are placed. Each item goes into slots by its type id,
 * and weapon or shield items also become the used weapon. Reload and clear replace the dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine;

public class HeroEquipment
{
    private static readonly HeroEquipment instance = new HeroEquipment();

    private Dictionary<EquipmentPlacement, HeroEquipmentItem> equipment = new Dictionary<EquipmentPlacement, HeroEquipmentItem>();

    public delegate void EquipmentUpdate();

    public static event EquipmentUpdate OnEquipmentUpdated;
        
    /// <summary>
    /// Stays null until a weapon or shield type is loaded; fightNPC plays no weapon sound while it
    /// is null.
    /// </summary>
    private WeaponSO _weaponUsed = null;

    private HeroEquipment()
    {
        LoadHeroEquipment();
    }

    public static HeroEquipment Instance
    {
        get { return instance; }
    }

    private void LoadHeroEquipment()
    {
        Debug.Log("LoadHeroEquipment...");
        RestClient.Get(Globals.apiBasePath + "/hero/equipment")
            .Then(res =>
                  {
                      Debug.Log("load EQ: ");
                      Debug.Log(res.Text);
                      
                      HeroEquipmentResponse response = JsonConvert.DeserializeObject<HeroEquipmentResponse>(res.Text);
                      
                      // The reset makes sure a response without weapon or shield items leaves no
                      // weapon from an earlier load.
                      _weaponUsed = null;

                      response.data.ForEach(heroEquipmentItem =>
                                            {
                                                Debug.Log("heroEquipmentItem: " + heroEquipmentItem);
                                                Debug.Log("heroEquipmentItem.type_id: " + heroEquipmentItem.type_id);

                                                // using magic numbers like this is obviously not ideal, but we dont have time to develop a better case handling - this would be solved with some backend endpoints
                                                switch (heroEquipmentItem.type_id) // 18 - weapon, 22 - amulet, 19-21 - shield, 23 - helm, 24-25- rings 26 - chest, 27 -28 gloves
                                                {
                                                    // Type ids not listed here match no case and are
                                                    // ignored. Dictionary.Add throws on a placement that
                                                    // is already filled, for example a weapon and a
                                                    // shield in one response that both target RightHand.
                                                    case 18: // weapon only
                                                        equipment.Add(EquipmentPlacement.RightHand, heroEquipmentItem);

                                                        _weaponUsed = (WeaponSO)WorldProps.Instance.getItemById(heroEquipmentItem.item_id);

                                                        break;
                                                    case 19:
                                                    case 20:
                                                    case 21:
                                                        // Shield-type items put the same entry in both hands
                                                        // and also become the used weapon.
                                                        equipment.Add(EquipmentPlacement.RightHand, heroEquipmentItem);
                                                        equipment.Add(EquipmentPlacement.LeftHand, heroEquipmentItem);

                                                        _weaponUsed = (WeaponSO)WorldProps.Instance.getItemById(heroEquipmentItem.item_id);
                                                        break;
                                                    case 24: // rings
                                                        equipment.Add(EquipmentPlacement.FirstRing, heroEquipmentItem);
                                                        break;
                                                    case 22: // amulet
                                                        equipment.Add(EquipmentPlacement.Amulet, heroEquipmentItem);
                                                        break;
                                                    case 23: // helm
                                                        equipment.Add(EquipmentPlacement.Helm, heroEquipmentItem);
                                                        break;
                                                    case 25:
                                                        equipment.Add(EquipmentPlacement.SecondRing, heroEquipmentItem);
                                                        break;
                                                    case 26:
                                                        equipment.Add(EquipmentPlacement.Chest, heroEquipmentItem);
                                                        break;
                                                    case 27:
                                                        equipment.Add(EquipmentPlacement.FirstGlove, heroEquipmentItem);
                                                        break;
                                                    case 28: // gloves
                                                        equipment.Add(EquipmentPlacement.SecondGlove, heroEquipmentItem);
                                                        break;

                                                }
                                            });

                      PrintHeroEquipmentToConsole();
                      // Listeners are notified only after every item in the response has been
                      // placed.
                      OnEquipmentUpdated?.Invoke();


                  });
    }

    public void PrintHeroEquipmentToConsole()
    {
        Debug.Log("HERO PROPS - EQ: ");
        foreach (var item in equipment)
        {
            Debug.Log("placement: " + item.Key + ", durability: " + item.Value.durability + ", guid: " + item.Value.item_id);
        }
    }

    public void ReLoadHeroEquipment()
    {
        Debug.Log("RELOADING Equipment: ");
        // A new dictionary replaces the old one, so dictionaries obtained earlier from
        // getHeroItems keep the old contents; this one stays empty until the response arrives.
        equipment = new Dictionary<EquipmentPlacement, HeroEquipmentItem>();
        LoadHeroEquipment();
    }

    public void ClearAllEquipment()
    {
        Debug.Log("CLEARING ALL Equipment: ");
        equipment = new Dictionary<EquipmentPlacement, HeroEquipmentItem>();
        _weaponUsed = null;

        // Listeners are notified at once, with no server call.
        OnEquipmentUpdated?.Invoke();
    }

    public Dictionary<EquipmentPlacement, HeroEquipmentItem> getHeroItems()
    {
        // Returns the live dictionary, so callers see later replacements only if they call this
        // again.
        return equipment;
    }

    public WeaponSO GetWeaponUsed()
    {
        return _weaponUsed;
    }
}
