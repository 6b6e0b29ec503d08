namespace ObteRa.ServerManagers;

/// <summary>
/// An inventory on the server reached a state that its rules should have ruled out.
/// </summary>
public class ServerSimpleInventoryException(string message) : Exception(message);
