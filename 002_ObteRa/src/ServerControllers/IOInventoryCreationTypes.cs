/*
 * Two matching enums that choose whether to create storage, output or both.
 */
using ObteRa.ServerManagers;

namespace ObteRa.ServerControllers;

public enum IOInventoryCreationType
{
    Storage,
    Output,
    Both,
}
public enum IOStorageCreationType
{
    Storage,
    Output,
    Both,
}
