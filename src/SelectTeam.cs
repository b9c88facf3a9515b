/*
 * Keeps the chosen team index, which is 2 until Select replaces it.
 */
using UnityEngine;

public class SelectTeam : MonoBehaviour
{
    public int selectedTeam = 2;

    public void Select(int team)
    {
        selectedTeam = team;
    }
}
