/*
 * Builds a developer ImGui panel for the sound system: toggles for on-screen sound labels, a
 * debug-message window and a testing window, plus buttons to stop every event or reload the banks.
 * On the first drawn frame it walks the master bank's event paths into a folder tree. The testing
 * window shows that tree as nested nodes whose buttons play an event at the player and copy its
 * path into the event box, which the Stop button also reads. SoundPlayer appends failure messages
 * to ErrorList, and the debug window lists them newest first. Reloading tears down and recreates
 * the FMOD studio system, then rebuilds the tree from the new bank.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Microsoft.Xna.Framework;
using ImGuiNET;
using Calratec.Toolkit;
using Calratec.Sound.AudioEvent;
using FMOD.Studio;

namespace Calratec.Sound
{
    public static class SoundImGuiTestSuite
    {
        /// <summary>
        /// Also gates SoundPlayer.Print: while false, messages are dropped instead of being added
        /// to ErrorList.
        /// </summary>
        public static bool FmodDebugEnabled = true;
        public static bool TestingEnabled = true;
        /// <summary>
        /// Holds the path typed in the Event box; the tree buttons overwrite it, and both Play and
        /// Stop read it.
        /// </summary>
        private static string _temporaryEventNameInput = "";

        /// <summary>
        /// Grows without bound until the Clear button is pressed.
        /// </summary>
        public static List<string> ErrorList = new List<string>();
        private static List<FmodTreeNode> _projectTreeNodes = null;

        public static void CreateImGui() 
        {
            // Stays null when no master bank is found, so the build is retried on each frame this
            // panel is drawn.
            if (_projectTreeNodes == null) {
                BuildProjectExplorer();
            }
            
    
            ImGui.PushItemWidth(210);

            ImGui.Checkbox("Visual Sound", ref SoundPlayer.VisualSound);
            ImGui.Checkbox("FMOD Debug messages", ref FmodDebugEnabled);
            ImGui.Checkbox("FMOD testing", ref TestingEnabled);
        
            if (FmodDebugEnabled) {
                if (ImGui.Begin("FMOD Debug messages", ref FmodDebugEnabled)) {
                    CreateFmodDebugMessagesImGuiWindow();
                }
                // ImGui needs End after every Begin, even when Begin returns false for a collapsed
                // window, so End sits outside the if.
                ImGui.End();
            }
        
            if (TestingEnabled) {
                if (ImGui.Begin("FMOD Testing", ref TestingEnabled)) {
                    CreateFmodTestingImGuiWindow();
                }
                ImGui.End();
            }
            
            if (ImGui.TreeNode("MusicSystem"))
            {
                ImGui.TreePop();
            }
            
            if (ImGui.TreeNode("AmbienceSystem"))
            {
                ImGui.TreePop();
            }
            
            if (ImGui.Button("Stop all events"))
            {
                SoundPlayer.StopAllEvents();
            }
            if (ImGui.Button("Reload banks"))
            {
                ReloadBanks();
            }
        }

        private static void CreateFmodDebugMessagesImGuiWindow() 
        {
            ImGui.PushItemWidth(210);

            if (ImGui.Button("Clear"))
            {
                ErrorList.Clear();
            }
            
            // Walking backwards shows the most recent message at the top.
            for (int i = ErrorList.Count - 1; i >= 0; i--) 
            {
                ImGui.Text(ErrorList[i]);
            }
        }

        private static void BuildProjectExplorer() 
        {
            // Find master project bank
            SoundPlayer.StudioSystem.getBankList(out var bankList);
            
            Bank? masterBank = null;
            foreach (var bank in bankList) {
                SoundPlayer.Errcheck(bank.getPath(out var path));
                // Only the bank at this exact path is searched for events.
                if (path == "bank:/Master Bank") {
                    masterBank = bank;
                    break;
                }
            }

            if (masterBank == null) {
                return;
            }
            
            // Parse events into tree nodes
            SoundPlayer.Errcheck(masterBank.Value.getEventList(out var eventList));

            _projectTreeNodes = new List<FmodTreeNode>();

            foreach (var fmodEvent in eventList) {
                SoundPlayer.Errcheck(fmodEvent.getPath(out var path));
                
                // Example: "event:/UI/Menu/Click" splits into "event:", "UI", "Menu" and "Click".
                // The first part becomes a root node, the middle parts become nested folders, and
                // the last part becomes an event keyed "Click" that holds the full path.
                var parts = path.Split('/');

                if (parts.Length < 2) {
                    throw new IxbelioDevelopmentException("The event name should be in the format of event:/#### and hence always be length 2 here");
                }

                var currentNodes = _projectTreeNodes;
                
                var currentNode = currentNodes.Find((FmodTreeNode n) => n.Name == parts[0]);
                if (currentNode == null) {
                    currentNode = new FmodTreeNode { Name = parts[0] };
                    currentNodes.Add(currentNode);
                }

                for (int i = 1; i < parts.Length; i++) {
                    // The last part is the event's own name, so it is stored under the current
                    // folder instead of creating another node.
                    if (i + 1 >= parts.Length) {
                        // Two events with the same name in the same folder would collide as
                        // dictionary keys, so the build stops with an exception.
                        if (currentNode.Events.ContainsKey(parts[i])) {
                            throw new IxbelioDevelopmentException("There are multiple events with the same name and path. This is unacceptable");
                        }
                        
                        currentNode.Events.Add(parts[i], path);
                        continue;
                    }

                    var matchingNode = currentNode.TreeNodes.Find(n => n.Name == parts[i]);
                    if (matchingNode == null) {
                        matchingNode = new FmodTreeNode { Name = parts[i] };
                        
                        currentNode.TreeNodes.Add(matchingNode);
                    }

                    currentNode = matchingNode;
                }
            }
        }

        private static void ReloadBanks()
        {
            // Events are stopped before the system that owns them is released, and
            // UnloadAndRelease clears Initialized so Initialize does not return early. The tree is
            // rebuilt last because it was read from the released bank.
            SoundPlayer.StopAllEvents();
            SoundPlayer.UnloadAndRelease();
            SoundPlayer.Initialize();
            BuildProjectExplorer();
        }

        private static void CreateFmodTestingImGuiWindow() 
        {
            ImGui.InputText("Event", ref _temporaryEventNameInput, 999);
            
            if (ImGui.Button("Play"))
            {
                SoundPlayer.Play3DEventOneShot(_temporaryEventNameInput, Globals.Game.Player.Position, 1, 1);
            }
            ImGui.SameLine();
            
            if (ImGui.Button("Stop"))
            {
                try {
                    // Errcheck only warns for an unknown event name, so the isValid check is what
                    // skips such names; any other FMOD error is caught below and ignored.
                    SoundPlayer.Errcheck(SoundPlayer.StudioSystem.getEvent(_temporaryEventNameInput, out EventDescription eventDescription));
                    if (eventDescription.isValid()) {
                        SoundPlayer.Errcheck(eventDescription.getInstanceList(out var instances));
                        foreach (var instance in instances) {
                            if (instance.isValid() && instance.hasHandle()) {
                                // Each live instance of the event is stopped without fade-out and
                                // then released.
                                SoundPlayer.Errcheck(instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE));
                                instance.release();
                            }
                        }
                    }                
                }
                catch (FMOD.FMODException) {}
            }
            
            if (_projectTreeNodes != null) {
                foreach (var treeNode in _projectTreeNodes) {
                    // TreePop runs only when TreeNode returned true, matching the node ImGui
                    // opened.
                    if (ImGui.TreeNode(treeNode.Name)) {
                        RecursivelyCreateImGuiTreeNodes(treeNode);
                        ImGui.TreePop();
                    }
                }
            }
        }

        private static void RecursivelyCreateImGuiTreeNodes(FmodTreeNode currentNode) 
        {
            foreach (var treeNode in currentNode.TreeNodes) {
                if (ImGui.TreeNode(treeNode.Name)) {
                    RecursivelyCreateImGuiTreeNodes(treeNode);
                    ImGui.TreePop();
                }
            }

            foreach (var (name, eventPath) in currentNode.Events) {
                if (ImGui.Button(name)) {
                    SetAndPlayFmodEvent(eventPath);
                }
            }
        }

        private static void SetAndPlayFmodEvent(string eventPath) 
        {
            // Writing the path into the input box lets the Stop button target the event just
            // played.
            _temporaryEventNameInput = eventPath;
            SoundPlayer.Play3DEventOneShot(_temporaryEventNameInput, Globals.Game.Player.Position, 1, 1);
        }
        
        /// <summary>
        /// One folder level of the event tree: Events maps an event's last path part to its full
        /// path, and TreeNodes holds subfolders, which are drawn before the events.
        /// </summary>
        private class FmodTreeNode 
        {
            public string Name;
            public Dictionary<string, string> Events = new Dictionary<string, string>();
            public List<FmodTreeNode> TreeNodes = new List<FmodTreeNode>();
        }
    }
}
