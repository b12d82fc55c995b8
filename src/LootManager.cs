/*
 * Drops loot items and shows their pickup texts, keyed by prefab name. Offline, each item and each
 * text has its own object pool. Online, only the master spawns items as room objects, offsetting
 * the spot by the prefab's own position and rotation. Text pools are built in both modes, with
 * sizes taken from poolSizes by the same index.
 */
using EZObjectPools;
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class LootManager : MonoBehaviour
{
    public GameObject[] itens;
    public GameObject[] textoItens; //entao um texto que mostra o que ganhou
    public int[] poolSizes;

    /// <summary>
    /// Item pools (offline only) and text pools share this map, so an item and a text with the same
    /// prefab name would overwrite each other.
    /// </summary>
    private Dictionary<string, EZObjectPool> pools;

    //modo online
    private Dictionary<string, Transform> itensTransform;
    public static LootManager Instance;

    void Awake()
    {
        Instance = this;

        pools = new Dictionary<string, EZObjectPool>();

        if (PhotonNetwork.OfflineMode)
        {
            for (int i = 0; i < itens.Length; i++)
            {
                pools[itens[i].name] = EZObjectPool.CreateObjectPool(itens[i], itens[i].name, poolSizes[i], true, true, false); //gerar pool offline
            }
        }
        else
        {
            //configurar online
            itensTransform = new Dictionary<string, Transform>();
            for (int i = 0; i < itens.Length; i++)
            {
                itensTransform[itens[i].name] = itens[i].transform;
            }
        }

        // The loop runs over poolSizes, so textoItens needs at least that many entries; a null
        // entry skips that text pool.
        for (int i = 0; i < poolSizes.Length; i++)
        {
            if (textoItens[i] != null)
            {
                pools[textoItens[i].name] = EZObjectPool.CreateObjectPool(textoItens[i], textoItens[i].name, poolSizes[i], true, true, false);
            }
        }
    }

    /// <summary>
    /// Offline, an unknown name throws KeyNotFoundException. Online, non-master clients do nothing.
    /// </summary>
    public void DropItem(string itemName, Vector3 position, Quaternion rotation)
    {
        if (PhotonNetwork.OfflineMode)
        {
            pools[itemName].TryGetNextObject(position, rotation); //item offline
        }
        else if (PhotonNetwork.IsMasterClient)
        {
            object[] instaceData = null;
            // Ninho drops carry enemy data (speed and ID) and use the raw position. BombaPresente
            // gets an impulse vector, and other items get no data.
            if (itemName.Contains("Ninho"))
            {
                instaceData = InimigoManager.Instance.GetInstantiateData();
                PhotonNetwork.InstantiateSceneObject(itemName
                    , position, rotation
                    , 0, instaceData);
            }
            else
            {
                if (itemName.Contains("BombaPresente"))
                {
                    instaceData = InimigoManager.Instance.GetInstantiateBombData();
                }

                // Example: a prefab at local (0, 1, 0) dropped at (5, 0, 5) spawns at (5, 1, 5).
                PhotonNetwork.InstantiateSceneObject(itemName
                , position + itensTransform[itemName].position
                , rotation * itensTransform[itemName].rotation
                , 0, instaceData);
            }
        }
    }

    public void ShowTextLoot(string textLootName, Vector3 position, Quaternion rotation)
    {
        pools[textLootName].TryGetNextObject(position, rotation);
    }
}
