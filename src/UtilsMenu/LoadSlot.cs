/*
 * Menu entry for one save slot: it stays visible only while a save exists for its id and shows the
 * stored save time. Loading sets the global save id before the scene load, so the inventory store
 * opens for this slot. Deleting asks for confirmation first.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using DevToDev;

public class LoadSlot : MonoBehaviour
{
    [SerializeField]
    int saveID;
    [SerializeField]
    private Text dataText;

    void OnEnable()
    {
        Debug.Log(SaveController.GetPath() + " OnEnable" + saveID);

        if (SaveController.IsSaveExist(saveID))
        {
            Debug.Log(SaveController.GetPath() + "SaveSlot" + saveID);
            gameObject.SetActive(true);
            dataText.text = SaveController.GetKey<string>("SaveTime", saveID);
        }
        else 
            gameObject.SetActive(false);
    }

    public void Loading()
    {
        GoogleAnalyticsService.SendScreen("Loading Saved Game");
        
        SaveController.GlobalSaveId = saveID;
        MySingleton.isNewGame = false;
        LevelLoader.LoadLevel("GameScene");

    }


    public void Delete()
    {        
        StartCoroutine(Del());        
    }

    public void AddSlotIDToText(Text textConponent)
    {
        textConponent.text += " " + saveID;
    }

    IEnumerator Del()
    {
        // Yields one frame at a time until an ErrorDialog instance exists.
        while (!ErrorDialog.Instance)
        {
            yield return null;
        }
        ErrorDialog.Instance.SetError("Are you sure, you want to delete this save?", () =>
           {
               SaveController.DeleteSave(saveID);
               // Hides the entry, as OnEnable would for a missing save.
               gameObject.SetActive(false);
               ErrorDialog.Instance.SetActive(false);
           },
              () => ErrorDialog.Instance.SetActive(false));
    }
}
