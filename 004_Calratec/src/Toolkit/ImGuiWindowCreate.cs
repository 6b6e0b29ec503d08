/*
 * Parameterless callback with no result, named for creating an ImGui window.
 */
namespace Calratec.Toolkit;

public delegate void ImGuiWindowCreate();
