/*
 * Maps item kinds and colors to prefab GameObjects set up in the Unity inspector, and exposes the
 * component through a static instance assigned in Awake. Four colored kinds (Normal, Lock, Bomb,
 * Linked) index a per-color array by the numeric value of the ColorKind, while every other kind
 * comes from the Prefabs list, through a dictionary built in Awake or a linear scan before that.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

[Serializable]
public class ItemConfig
{
    public ItemKind ItemKind;
    public GameObject Prefab;
}
public class GamePrefabs : MonoBehaviour
{
    public static GamePrefabs instance;
    public GameObject Aim;
    public GameObject AimBig;
    public GameObject[] Bullet;
    public GameObject[] Normal;
    public GameObject[] Lock;
    public GameObject[] Bomb;
    public GameObject[] Linked;
    public List<ItemConfig> Prefabs;
    public Shader ObjectsShader;
    public GameObject starParticles;
    private Dictionary<ItemKind, GameObject> prefabs;
	public TutorialScreen tutorialScreen;
    public GameObject Back;
    
    private void Awake()
    {
        // The last GamePrefabs to run Awake wins the static instance.
        instance = this;
        prefabs = new Dictionary<ItemKind, GameObject>();

        foreach (ItemConfig item in Prefabs)
        {
            // Dictionary.Add throws ArgumentException if two entries in Prefabs share an ItemKind.
            prefabs.Add(item.ItemKind, item.Prefab);
        }
    }
    
    public GameObject GetPrefab(CellKind itemKind, bool assert = true)
    {
         // The CellKind overload always returns null.
         return null;
    }
    
    /// <summary>
    /// The color defaults to the enum's zero value. For the four colored kinds, that number is the
    /// array index passed to Utils.GetArrayElement together with assert.
    /// </summary>
    public GameObject GetPrefab(ItemKind itemKind, ColorKind color = default(ColorKind), bool assert = true)
    {
        switch (itemKind)
        {
        case ItemKind.None:
            return null;
        case ItemKind.Normal:
            return Utils.GetArrayElement(this.Normal, (int)color, assert);
        case ItemKind.Lock:
            return Utils.GetArrayElement(this.Lock, (int)color, assert);
        case ItemKind.Bomb:
            return Utils.GetArrayElement(this.Bomb, (int)color, assert);
        case ItemKind.Linked:
            return Utils.GetArrayElement(this.Linked, (int)color, assert);
            default:
                if (prefabs != null)
                {
                    GameObject item;
					if (prefabs.TryGetValue(itemKind, out item))
                    {
                        return item;
                    }
                    return null;
                }
                // Reached only when Awake has not yet built the dictionary. The first matching
                // entry in list order is returned.
                foreach (ItemConfig config in Prefabs)
                {
                    if (config.ItemKind == itemKind)
                    {
                        return config.Prefab;
                    }
                }
                return null;
        }
    }
}
