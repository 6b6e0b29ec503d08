/*
 * Client side of listening to internal resource storages. Dropping a local listener tells the
 * server to stop sending updates once no listeners remain. Two ImGui debug panels print the
 * storages known to the client and to the server game state.
 */
using System;
using ImGuiNET;
using Calratec.GameModels.Controllers;
using ObteRa.MessageModels.InternalResourceStorage;
using Calratec.GameModels.Services;
using Calratec.GameModels.Models;

namespace Calratec.GameModels.Managers;

public static class InternalResourceStorageManager
{
    public static void StopListeningOnServerInternalResourceStorage(Guid id)
    {
        InternalResourceStorageController.UnregisterActiveStorage(id);

        // The count is read after UnregisterActiveStorage, and the stop message goes out only when
        // it is zero.
        if (InternalResourceStorageController.ServerListenerAmount[id] == 0)
        {
            InternalResourceStorageService.SendStopListeningOnInternalResourceStorage(new StopListeningOnInternalResourceStorageMessage()
            {
                Id = id
            });
        }

    }
    #region ImGui
    public static void CreateImGui()
    {
        ImGui.Text("ActiveInternalResourceStorages (Client)");
        // Empty Text calls add blank lines around the list.
        ImGui.Text("");
        foreach ((Guid id, InternalResourceStorage storage) in GameState.ActiveInternalResourceStorages)
        {
            ImGui.Text(storage.Model.ToString());
        }
        ImGui.Text("");
    }

    public static void CreateImGuiServer()
    {
        ImGui.Text("InternalResourceStorages (Server)");
        ImGui.Text("");
        foreach ((Guid id, var storage) in ObteRa.ServerGameState.InternalResourceStorages)
        {
            ImGui.Text(storage.ToString());
        }
        ImGui.Text("");
    }
    #endregion
}
