/*
 * JSON shapes for a reply that returns a new person's token.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CreateNewPersonInfoView
{
    public string cmd;
    public CreateNewPersonInfo[] data;
}

[System.Serializable]
public class CreateNewPersonInfo
{
    public string personToken;
}
