/*
 * Looks up a Building in the scene on Start and keeps it in _builder.
 */
using Core.Building;
using UnityEngine;

public class Buildbutton : MonoBehaviour
{
    private Building _builder;

    private void Start()
    {
        _builder = FindObjectOfType<Building>();
    }
}
