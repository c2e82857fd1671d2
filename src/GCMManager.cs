/*
 * Routes push-messaging events from the GCM plugin to listeners assigned to the public delegate
 * fields of one scene component. Awake stores the component in a static reference. Start
 * initializes the plugin and installs five callbacks; each records a text form of its payload in
 * gcmData, logs it, and hands it to a private raiser. The raiser invokes the matching delegate
 * only when one is assigned. The remaining public methods pass registration queries and commands
 * straight to the plugin.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance and API both return null until a GCMManager has awoken; if several
    /// awake, they return the last one.
    /// </summary>
    private static GCMManager instance;

    public GCMManager.OnGCMError_Delegate onGCMError;
    public GCMManager.OnGCMMessage_Delegate onGCMMessage;
    public GCMManager.OnGCMRegistered_Delegate onGCMRegistered;
    public GCMManager.OnGCMUnregistered_Delegate onGCMUnregistered;
    public GCMManager.OnGCMDeleteMessages_Delegate onGCMDeleteMessages;

    /// <summary>
    /// Holds the text of whichever callback ran last and is overwritten on every event.
    /// </summary>
    private string gcmData;
    /// <summary>
    /// Passed unchanged to GCM.Register by Register.
    /// </summary>
    private string[] senderIds = new string[]
    {
        "YOUR_GCM_SENDER_ID",
    };

    public static GCMManager Instance
    {
        get
        {
            return instance;
        }
    }

    public static GCMManager API { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GCM.Initialize();

        GCM.SetErrorCallback(error =>
        {
            gcmData = error;
            DataManager.DebugLog("SetErrorCallback : " + gcmData);
            OnGCMError(gcmData);
        });

        // Builds one key=value line per entry, in the order the key collection yields them, each
        // ending with Environment.NewLine; for example, keys a→1 and b→2 give "a=1", newline,
        // "b=2", newline. The string is reset first so that lines from an earlier message are not
        // carried over.
        GCM.SetMessageCallback(message =>
        {
            gcmData = string.Empty;

            foreach (string key in message.Keys)
            {
                gcmData += key + "=" + message[key] + System.Environment.NewLine;
            }

            DataManager.DebugLog("SetMessageCallback : " + gcmData);
            OnGCMMessage(gcmData);
        });

        GCM.SetRegisteredCallback(registrationId =>
        {
            gcmData = registrationId;
            DataManager.DebugLog("SetRegisteredCallback : " + gcmData);
            OnGCMRegistered(registrationId);
        });

        GCM.SetUnregisteredCallback(registrationId =>
        {
            gcmData = registrationId;
            DataManager.DebugLog("SetUnregisteredCallback : " + gcmData);
            OnGCMUnregistered(registrationId);
        });

        GCM.SetDeleteMessagesCallback(count =>
        {
            gcmData = count.ToString();
            DataManager.DebugLog("SetDeleteMessagesCallback : " + gcmData);
            OnGCMDeleteMessages(count);
        });
    }

    /// <summary>
    /// Each raiser checks for null, so an event that arrives with no subscriber is dropped instead
    /// of throwing.
    /// </summary>
    private void OnGCMError(string value)
    {
        if (onGCMError != null)
        {
            onGCMError(value);
        }
    }
    private void OnGCMMessage(string value)
    {
        if (onGCMMessage != null)
        {
            onGCMMessage(value);
        }
    }
    private void OnGCMRegistered(string value)
    {
        if (onGCMRegistered != null)
        {
            onGCMRegistered(value);
        }
    }
    private void OnGCMUnregistered(string value)
    {
        if (onGCMUnregistered != null)
        {
            onGCMUnregistered(value);
        }
    }
    private void OnGCMDeleteMessages(int value)
    {
        if (onGCMDeleteMessages != null)
        {
            onGCMDeleteMessages(value);
        }
    }

    public void Register()
    {
        GCM.Register(senderIds);
    }
    
    /// <summary>
    /// After asking the plugin to unregister, this also clears the plugin's on-server flag, but
    /// only when that flag is currently set.
    /// </summary>
    public void Unregister()
    {
        GCM.Unregister();

        if (GCM.IsRegisteredOnServer())
        {
            GCM.SetRegisteredOnServer(false);
        }
    }
    
    public bool IsRegistered()
    {
        return GCM.IsRegistered();
    }
   
    public string GetRegistrationID()
    {
        return GCM.GetRegistrationId();
    }
    
    public bool IsRegisteredOnServer()
    {
        return GCM.IsRegisteredOnServer();
    }
   
    public void SetRegisteredOnServer(bool value)
    {
        GCM.SetRegisteredOnServer(value);
    }

    public delegate void OnGCMError_Delegate(string error);
    public delegate void OnGCMMessage_Delegate(string message);
    public delegate void OnGCMRegistered_Delegate(string registrationId);
    public delegate void OnGCMUnregistered_Delegate(string registrationId);
    public delegate void OnGCMDeleteMessages_Delegate(int count);
}
