/*
 * Holds the menu's shoe store: serializable shoe records that each carry only an id.
 */
using UnityEngine;

public class MenuStorage : MonoBehaviour
{
    public Store store;
}

[System.Serializable]
public class Store
{
    public ShoesInfo[] shoes;
}

[System.Serializable]
public class ShoesInfo
{
    public int id;
}
