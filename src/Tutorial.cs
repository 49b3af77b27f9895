/*
 * Serializable plain data for one tutorial step, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class Tutorial
{
    public string m_name;
    public string m_text;
    public bool m_done;
    public string m_toComplete;
}
