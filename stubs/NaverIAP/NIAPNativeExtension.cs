// Stands in for the parts of the Naver in-app purchase plug-in that src/ (which holds its
// parameter and result classes, NIAP*.cs) uses but does not declare: the native extension's
// entry point and the purchase record. The store is away here: starting it reaches no store,
// so no purchase ever succeeds.
public class NIAPNativeExtension
{
    private static NIAPNativeExtension instance;

    public static NIAPNativeExtension Instance
    {
        get { return instance ?? (instance = new NIAPNativeExtension()); }
    }

    private string publicKey;

    /// <summary>Whether the store was started (it is away, so nothing can be bought all the same).</summary>
    public bool IsInitialized { get { return publicKey != null; } }

    /// <summary>Keeps the key; the store is away, so no store is reached.</summary>
    public void initialize(string key)
    {
        publicKey = key ?? string.Empty;
    }
}

/// <summary>A completed purchase; none is ever made here.</summary>
public class NIAPPurchase
{
}
