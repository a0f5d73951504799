// Stand-in for the UI kit's popup list: a list of items, one selected, the pick reported.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";
    string mSelection;

    // Setting a new selection sends functionName(selection) to the receiver.
    public string selection
    {
        get { return mSelection; }
        set
        {
            if (mSelection == value) return;
            mSelection = value;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mSelection);
        }
    }
}
