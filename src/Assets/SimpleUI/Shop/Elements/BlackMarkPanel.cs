/*
 * Rebuilds the black-mark popup from ShopResource definitions each time it is shown. It keeps
 * entries whose ShopType parses to BlackMark and orders them by ShopOrder. It then destroys the
 * previous entries and clones the template once per enabled resource. Each entry's end action
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using UnityEngine;

public class BlackMarkPanel : PopUp
{
    [SerializeField] private GameObject _blackMarkGameObject;
    private List<GameObject> _marks = new List<GameObject>();

    public void InitWindow()
    {
        var items = Definitions.GetAll<ShopResource>();
        List<ShopResource> marks = new List<ShopResource>();

        for (int i = 0; i < items.Count; i++)
        {
            string shopType = items[i].ShopType;

            // A ShopType string that names no enum member makes Enum.Parse throw, which stops the
            // whole rebuild.
            ShopManagerUI.ShopType parsedShopType = (ShopManagerUI.ShopType)Enum.Parse(typeof(ShopManagerUI.ShopType), shopType);

            if (parsedShopType != ShopManagerUI.ShopType.BlackMark)
                continue;

            marks.Add(items[i]);
        }

        marks = marks.OrderBy(x => x.ShopOrder).ToList();

        for (int i = 0; i < _marks.Count; i++)
        {
            Destroy(_marks[i]);
        }
        _marks.Clear();

        for (int i = 0; i < marks.Count; i++)
        {
            if (marks[i].Enabled == false)
                continue;

            // The template is switched on only around Instantiate, so clones start active while
            // the template itself stays hidden.
            _blackMarkGameObject.SetActive(true);

            var mark = Instantiate(_blackMarkGameObject, _blackMarkGameObject.transform.parent);
            mark.GetComponent<BlackMarkObject>().InitMarkObject(marks[i], () =>
            {
                DisableWindow();
            });
            _marks.Add(mark);

            _blackMarkGameObject.SetActive(false);
        }

        ShowWindow();
        SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Show<BlackMarkPanel>();
    }

    public void Show()
    {
        InitWindow();
    }
}
