using System;
using UnityEngine;

[System.Serializable]
public class LRSCom : MonoBehaviour
{
    private string lrsAddress;
    private string lrsUser;
    private string lrsPass;
    private TinCanInterface lrsConnection;

    // Use this for initialization
    public virtual void Start()
    {
        lrsAddress = "https://cloud.scorm.com/tc/YOUR_APP_ID/";
        lrsUser = "YOUR_LRS_USER";
        lrsPass = "YOUR_LRS_PASSWORD";
    }

    // Update is called once per frame
    public virtual void Update()
    {
    }

    // Create a new instance.
    public virtual void setupTinCan()
    {
        // This must run after Start has set the address and keys, and before SendStatement, which
        // otherwise meets a null connection and throws.
        lrsConnection = new TinCanInterface(lrsAddress, lrsUser, lrsPass);
        lrsConnection.SetupLRS();
    }

    // Use the SendStatement to send the text.
    public virtual void SendStatement(string mailto, string verb, string language, string activityURL, bool completion, bool success,
        float score, int seconds)
    {
        lrsConnection.SendStatement(mailto, verb, language, activityURL, completion, success, score, seconds);
    }
}
