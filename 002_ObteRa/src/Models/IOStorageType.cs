/*
 * Two-way choice between a storage and an output.
 */
namespace ObteRa.Models;

public enum IOStorageType
{
    Storage,
    Output,
}
