/*
 * Shows one dot toggle per comics slide and turns on the dot for the current slide. Start finds
 * the ComicsUIView and creates the dots under this transform. It then subscribes to OnSlideChanged
 * and syncs the dots once with CurrentSlideID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Comics
{
    public class ComicsPageUIController : MonoBehaviour
    {
        [SerializeField]
        private Toggle _dotPrefab;        
        private Toggle[] _createdToggles;
        private ComicsUIView _view;

        private void Start()
        {
            _view = FindObjectOfType<ComicsUIView>();

            GenerateDots();

            if (_view != null)
            {
                _view.OnSlideChanged += OnSlideChanged;

                OnSlideChanged(_view.CurrentSlideID);
            }
        }

        private void OnDisable()
        {
            if (_view != null)
            {
                _view.OnSlideChanged -= OnSlideChanged;
            }
        }

        private void OnSlideChanged(int slideID)
        {
            // slideID indexes the array directly, so it must be below the count read in
            // GenerateDots. GetSlidesCount returns 0 until the view has been given data, and then
            // no dots exist.
            _createdToggles[slideID].isOn = true;
        }

        private void GenerateDots()
        {
            // The count is read once at Start, so slides added later get no dots.
            var count = _view.GetSlidesCount();

            _createdToggles = new Toggle[count];

            for (int i = 0; i < count; i++)
            {
                _createdToggles[i] = Instantiate(_dotPrefab);
                _createdToggles[i].transform.SetParent(transform);
                // The copies are activated explicitly, so they appear even if the prefab itself is
                // inactive.
                _createdToggles[i].gameObject.SetActive(true);
            }
        }
    }
}
