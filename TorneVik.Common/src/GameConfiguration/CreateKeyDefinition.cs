namespace TorneVik.Common.GameConfiguration;

public class CreateKeyDefinition
{
    public string Key { get; set; }
    public string Type { get; set; } // Determines how the key is rendered and what kind of control to use in the UI. Eg. int, string, color
    /// <summary>
    /// UserDependent and SendToClient are independent flags, so a key can vary per user yet never
    /// be sent to clients.
    /// </summary>
    public bool UserDependent { get; set; }
    public bool SendToClient { get; set; }
    public string Details { get; set; }

    /// <summary>
    /// Factory for a key definition; details is optional and stays null when not given.
    /// </summary>
    public static CreateKeyDefinition GetKeyDefinition(string key, string type, bool userDependent, bool sendToClient, string details = null)
    {
        return new CreateKeyDefinition
        {
            Key = key,
            Type = type,
            UserDependent = userDependent,
            SendToClient = sendToClient,
            Details = details
        };
    }
}
