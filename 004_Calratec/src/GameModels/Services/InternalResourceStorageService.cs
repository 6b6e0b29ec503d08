/*
 * Manages client listening on internal resource storages. It tells the server to unregister a
 * storage listener, and it applies bulk or single storage updates pushed from the server.
 */
using System.Collections.Concurrent;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.Entities.Serialization;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using ObteRa.MessageModels.InternalResourceStorage;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.GameModels.Services;

public static class InternalResourceStorageService
{

    public static void SendStopListeningOnInternalResourceStorage(StopListeningOnInternalResourceStorageMessage msg)
	{
		// The unregister message is sent even when the local listener count for this id is not
		// zero; a nonzero count only logs a warning.
		if (InternalResourceStorageController.ServerListenerAmount[msg.Id] != 0)
		{
			WarningHelper.Warning($"Sent stop listening on IRS with ID: {msg.Id} but {nameof(InternalResourceStorageController.ServerListenerAmount)} wasn't 0 for {msg.Id}!");
		}
		
		NetworkManager.SendMessage("internal-resource-storage-unregister-listener", msg);
	}

	[EventBus("internal-resource-storage-update", true)]
	public static void OnReceive_UpdateInternalResourceStorages(UpdateManyInternalResourceStorageChangedMessage msg)
	{
		InternalResourceStorageController.UpdateActiveStorages(msg.Updates);
	}
	
	/// <summary>
	/// Single updates ask the controller to raise the storage-changed notification. Bulk updates go
	/// through UpdateActiveStorages instead.
	/// </summary>
	[EventBus("internal-resource-storage-update-one", true)]
	public static void OnReceive_UpdateOneInternalResourceStorages(UpdateInternalResourceStorageChangedMessage msg)
	{
		InternalResourceStorageController.UpdateActiveStorage(msg, sendInvokeStorageChanged: true);
	}
}
