/*
 * Holds the finished and preview bodies of one building level; BuildUnit switches them on and off
 * and reads the preview's MeshRenderer to fade it in.
 */
using System;
using UnityEngine;

namespace Core.Building
{
    [Serializable]
    public class BuildLevel
    {
        [SerializeField] private string _name;
        [SerializeField] private GameObject _buildBody;
        [SerializeField] private GameObject _preBuildBody;

        public void SetBuildBody(bool state)
        {
            _buildBody.SetActive(state);
        }

        public MeshRenderer GetPreBuildRend()
        {
            return _preBuildBody.GetComponent<MeshRenderer>();
        }

        public void SetPreBuildBody(bool state)
        {
            _preBuildBody.SetActive(state);
        }
    }
}
