/*
 * Adds a prefab instance to the grid and re-lays out every counted child so the new item lands in
 * a chosen slot. Children are collected before the new one is added. Positions are then assigned
 * by walking that list with a column counter x and a row counter y, wrapping x at maxPerLine when
 * it is positive. The new item is slotted in when the walk reaches index. Vertical arrangement
 * swaps the axes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINGUIGrid : UIGrid
{
	public GameObject InsertItem(int index, GameObject prefab)
	{
		// Get list first
		Transform t = transform;
		bool positionHasSetted = false;
		int x = 0;
		int y = 0;
		List<Transform> children = new List<Transform>();

		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child)
			{
				bool isActive = !hideInactive || NGUITools.GetActive(child.gameObject);
				if (isActive) children.Add(child);
			}
		}

		// Add the item
		GameObject go = NGUITools.AddChild(gameObject, prefab, true);
		Transform newItemTransform = go.transform;

		// The first item
		if(index == 0)
		{
			// Index 0: the new item takes cell (0,0) before any existing child.
			newItemTransform.localPosition = (arrangement == Arrangement.Horizontal) ?
			new Vector3(cellWidth * x, -cellHeight * y, 0f) :
				new Vector3(cellWidth * y, -cellHeight * x, 0f);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
			positionHasSetted = true;
		}

		for (int i = 0; i < children.Count; ++i)
		{
			Transform child = children[i];

			bool isActive = NGUITools.GetActive(child.gameObject);
			if (!isActive && hideInactive) continue;

			// The new item takes the cell just before child index. Example, horizontal, maxPerLine
			// 3, children A B C, index 2: A goes to (0,0), B to (1,0), the new item to (2,0), then
			// C wraps to (0, -cellHeight).
			if(index > 0 && i == index)
			{
				newItemTransform.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, 0f) :
					new Vector3(cellWidth * y, -cellHeight * x, 0f);
				
				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
				positionHasSetted = true;
			}
			
			// Existing children keep their z, while the new item always gets z 0.
			float depth = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
					new Vector3(cellWidth * y, -cellHeight * x, depth);
			
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		// An index past the last child, or a negative one, puts the new item after all of them.
		if (!positionHasSetted)
		{
			newItemTransform.localPosition = (arrangement == Arrangement.Horizontal) ? new Vector3(cellWidth * x, -cellHeight * y, 0f) :
				new Vector3(cellWidth * y, -cellHeight * x, 0f);
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		// Refreshes the scrollbars of the enclosing draggable panel, if any, after the layout
		// changes.
		if (drag != null) drag.UpdateScrollbars(true);

		return go;
	}
}
