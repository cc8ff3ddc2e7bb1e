/*
 * Builds xAPI statements as JSON and posts them to the store's statements resource with Basic
 * authorization. SetupLRS must run after construction and before SendStatement, because it derives
 * the endpoint and credentials from the stored address, user and password. Each send blocks the
 * caller until the store answers or the ten-second timeout ends.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

// Sends xAPI statements to a Learning Record Store.
public class TinCanInterface
{
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private string lrsAddress; // Remote address.
    private string lrsUser; // User key.
    private string lrsPass; // Password key.
    private string endpoint; // Statements resource.
    private string credentials; // Basic authorization.

    public TinCanInterface(string address, string user, string password)
    {
        lrsAddress = address;
        lrsUser = user;
        lrsPass = password;
    }

    // Prepare the endpoint and the credentials.
    public virtual void SetupLRS()
    {
        endpoint = lrsAddress + "statements";
        // Basic authorization is "user:password" in UTF-8, Base64-encoded.
        credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(lrsUser + ":" + lrsPass));
    }

    // Send one statement; a failed send is logged and the game goes on.
    public virtual void SendStatement(string mailto, string verb, string language, string activityURL, bool completion, bool success,
        float score, int seconds)
    {
        JsonObject result = new JsonObject { ["completion"] = completion, ["success"] = success };
        // A negative score or duration is left out of the result, so -1 means none.
        if (score >= 0)
        {
            result["score"] = new JsonObject { ["raw"] = score };
        }
        if (seconds >= 0)
        {
            // An ISO 8601 duration: 90 seconds gives "PT90S".
            result["duration"] = "PT" + seconds + "S";
        }
        // The verb becomes both the end of its id and its display text under the language key.
        // "completed" with "en-US" gives an id ending in "/verbs/completed" and the display
        // {"en-US": "completed"}.
        JsonObject statement = new JsonObject
        {
            ["actor"] = new JsonObject { ["objectType"] = "Agent", ["mbox"] = "mailto:" + mailto },
            ["verb"] = new JsonObject
            {
                ["id"] = "http://adlnet.gov/expapi/verbs/" + verb,
                ["display"] = new JsonObject { [language] = verb }
            },
            ["object"] = new JsonObject { ["objectType"] = "Activity", ["id"] = activityURL },
            ["result"] = result
        };

        try
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, endpoint);
            request.Headers.Add("Authorization", "Basic " + credentials);
            request.Headers.Add("X-Experience-API-Version", "1.0.3");
            request.Content = new StringContent(statement.ToJsonString(), Encoding.UTF8, "application/json");
            // Result waits synchronously. A timeout or a network failure surfaces as an exception
            // that is caught below.
            HttpResponseMessage response = client.SendAsync(request).Result;
            if (!response.IsSuccessStatusCode)
            {
                Debug.Log("LRS answered " + (int)response.StatusCode);
            }
        }
        catch (Exception e)
        {
            Debug.Log("LRS not reached: " + e.GetBaseException().Message);
        }
    }
}
