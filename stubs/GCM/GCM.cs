// Stands in for the push-message plug-in (GCM). The service is away here: registering fails
// with an error callback, no message ever arrives, and no registration id is given.
using System;
using System.Collections.Generic;

public static class GCM
{
    /// <summary>The error the service reports when it cannot be reached.</summary>
    public const string ServiceNotAvailable = "SERVICE_NOT_AVAILABLE";

    private static bool initialized;
    private static bool registeredOnServer;
    private static Action<string> errorCallback;
    private static Action<Dictionary<string, object>> messageCallback;
    private static Action<string> registeredCallback;
    private static Action<string> unregisteredCallback;
    private static Action<int> deleteMessagesCallback;

    public static void Initialize()
    {
        initialized = true;
    }

    public static void SetErrorCallback(Action<string> callback) { errorCallback = callback; }
    public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { messageCallback = callback; }
    public static void SetRegisteredCallback(Action<string> callback) { registeredCallback = callback; }
    public static void SetUnregisteredCallback(Action<string> callback) { unregisteredCallback = callback; }
    public static void SetDeleteMessagesCallback(Action<int> callback) { deleteMessagesCallback = callback; }

    /// <summary>Asks the service for a registration id; it is away, so the error callback is told.</summary>
    public static void Register(params string[] senderIds)
    {
        if (errorCallback != null)
            errorCallback(ServiceNotAvailable);
    }

    /// <summary>Nothing is registered, so there is nothing to undo.</summary>
    public static void Unregister()
    {
    }

    public static bool IsRegistered()
    {
        return false;
    }

    public static string GetRegistrationId()
    {
        return string.Empty;
    }

    /// <summary>Whether the game server was told of this device's registration (kept by the caller).</summary>
    public static bool IsRegisteredOnServer()
    {
        return registeredOnServer;
    }

    public static void SetRegisteredOnServer(bool isRegistered)
    {
        registeredOnServer = isRegistered;
    }
}
