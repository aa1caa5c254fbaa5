/*
 * Serializable holder for the username used at login.
 */
using UnityEngine;

[System.Serializable]
public class LoginParameters
{
    public string Username = string.Empty;    
}
