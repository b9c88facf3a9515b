/*
 * Shows or hides its own GameObject; the first instance to wake is kept as the shared instance.
 */
using UnityEngine;

public class Transition : MonoBehaviour
{
    public static Transition instance;

    private void Awake()
    {
        if (instance == null) instance = this;
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
