/*
 * Adjust SDK surface: log levels, Sandbox or Production environments, and a tracker interface for
 * starting with a config, pause and resume, enabling, offline mode, event tracking, referrer and
 * device identifiers.
 */
namespace com.adjust.sdk {
/// <summary>
/// Values rise with severity from Verbose (1) to Assert (6), and Suppress (7) sits above them all.
/// </summary>
public enum AdjustLogLevel {
    Verbose      = 1,
    Debug        = 2,
    Info         = 3,
    Warn         = 4,
    Error        = 5,
    Assert       = 6,
    Suppress     = 7
}

public enum AdjustEnvironment {
    Sandbox     = 0,
    Production  = 1
}

public interface IAdjust {
    bool isEnabled();

    void onPause();

    void onResume();

    void sendFirstPackages();

    void setEnabled(bool enabled);

    void setOfflineMode(bool enabled);

    void setDeviceToken(string deviceToken);

    void start(AdjustConfig adjustConfig);

    void trackEvent(AdjustEvent adjustEvent);

    string getIdfa();

    void setReferrer(string referrer);

    /// <summary>
    /// The Google advertising ID arrives through this callback rather than as a return value.
    /// </summary>
    void getGoogleAdId(System.Action<string> onDeviceIdsRead);
}

}
