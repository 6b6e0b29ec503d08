/*
 * Finds which UI elements lie under the mouse by walking the element tree breadth-first and
 * collecting every visible, non-HUD element whose offset interaction bounds contain the mouse
 * position. Top-level children are scanned from last index to first. The first window that is hit
 * ends the scan, while non-window children are all searched.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Helpers;

public static class MouseUiFunctions
{
	/// <summary>
	/// The hovered set is cleared first, so it holds only this call's hits. Each Search call drains
	/// the shared queue before returning.
	/// </summary>
	public static void FindElementsWithMouseInside(CandideUiContainerMultipleItems container,
		Vector2 mousePosition, Queue<CandideUiElement> searchQueue, HashSet<CandideUiElement> currentHoveredElements)
	{
		currentHoveredElements.Clear();
		for (int i = container.ChildrenCount - 1; i >= 0; i--)
		{
			CandideUiElement child = container.GetChild(i);

			if (child is CandideWindow window)
			{
				if (!window.Visible || window.SkipFirstVisibleFrame || window.IsHud)
				{
					continue;
				}
				
				Rectangle boundsWindow = window.InteractionBounds;
				Vector2 renderPositionWindow = window.Transform.Apply(Vector2.Zero);
				boundsWindow.X += (int)renderPositionWindow.X;
				boundsWindow.Y += (int)renderPositionWindow.Y;

				if (!boundsWindow.Contains(mousePosition)) continue;

				searchQueue.Enqueue(window);
				Search(searchQueue, currentHoveredElements, mousePosition);
				// Stopping here means children at lower indices are never searched, though
				// non-window children at higher indices already were.
				return;
			}

			// Non-window children get no bounds check here; Search applies it, and the loop then
			// goes on to the next index.
			searchQueue.Enqueue(child);
			Search(searchQueue, currentHoveredElements, mousePosition);
		}
	}

	private static void Search(Queue<CandideUiElement> searchQueue, HashSet<CandideUiElement> currentHoveredElements,
		Vector2 mousePosition)
	{
		while (searchQueue.Count != 0)
		{
			CandideUiElement element = searchQueue.Dequeue();

			if (!element.Visible || element.IsHud)
			{
				continue;
			}
			
			Rectangle bounds = element.InteractionBounds;
			Vector2 renderPosition = element.Transform.Apply(Vector2.Zero);
			// The cast truncates toward zero, so a render position of (10.7, -3.2) shifts the
			// bounds by 10 and -3.
			bounds.X += (int)renderPosition.X;
			bounds.Y += (int)renderPosition.Y;

			// A miss prunes the whole subtree, so a child lying outside its parent's bounds is
			// never tested.
			if (!bounds.Contains(mousePosition)) continue;

			currentHoveredElements.Add(element);

			if (element is CandideUiContainerMultipleItems container)
			{
				foreach (CandideUiElement child in container.ChildrenEnumerable)
				{
					searchQueue.Enqueue(child);
				}
			}
			else if (element is CandideUiContainerSingleItem singleContainer
			         && singleContainer.Child != null)
			{
				searchQueue.Enqueue(singleContainer.Child);
			}
		}
	}
}
