/*
 * Keeps one player id in static state, set by Client_Initialize, and provides small helpers that
 * compare an id with it, write a carrier's carried id into the entity system, and clear a change
 * queue on each client update.
 */
using Shared.Entity;
using System;
using System.Collections.Generic;

namespace Shared.Helpers;

public static class CaldemexPlayerDebuggerHelper
{
    private static bool _isClientInitialized = false;
    private static Guid _playerId;
    
    public static void Client_Initialize(Guid playerId)
    {
        // An empty Guid is rejected, so whenever _isClientInitialized is true, _playerId holds a
        // non-empty id.
        if (playerId == Guid.Empty)
        {
            throw new ArgumentNullException(nameof(playerId));
        }
        
        _playerId = playerId;
        _isClientInitialized = true;
    }
    
    public static void Entity_Set_CarriedId(EntitySystem system, int carrierId, Guid? carriedId)
    {
        system.Carrier[carrierId].CarriedId = carriedId;
    }
    
    private static bool IsPlayer(Guid id)
    {
        return _playerId == id;
    }
    
    private static Queue<(Guid?, string)> _changes = new();
    
    public static void Client_Update()
    {
        _changes.Clear();
    }
}
