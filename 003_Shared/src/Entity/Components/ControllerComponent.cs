/*
 * Entity component holding an entity's controller and its AI.
 */
using DorleZa.Shared.Attributes;

namespace Shared.Entity.Components;

[EntityComponent]
public struct ControllerComponent
{
	public Base.AbstractController Controller;
	public Base.AbstractAi Ai;
}
