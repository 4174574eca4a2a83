/*
 * LineProgress holds the group progress list for one row or column. LineProgressRender builds a
 * GroupProgressRender for each entry and forwards update, visibility, refresh and destroy calls to
 * all of them. GenerateGroupRender must run before SetVisible, Refresh or Find, because the render
 * array is null until then. OnUpdate and Destroy check for that null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class LineProgress<T>
	{
		public readonly LineType LineType;
		public readonly Index1<T> Index;
		public readonly int Length;
		public readonly List<GroupProgress> GroupProgressList = new List<GroupProgress>();
		/// <summary>
		/// This is a public mutable flag, and nothing in this class sets it.
		/// </summary>
		public bool Completed;

		public LineProgress(LineType lineType, Index1<T> index, int length)
		{
			LineType = lineType;
			Index = index;
			Length = length;
		}
	}

	public class LineProgressRender<T> : IRender
	{
		public readonly MosaicEyeController MosaicEyeController;
		private readonly LineProgress<T> LineProgress;
		private readonly GameObject GridGameObject;
		private readonly Color Color;
		private GroupProgressRender[] GroupProgressRender;

		public LineProgressRender(MosaicEyeController mosaicEyeController, LineProgress<T> lineProgress, GameObject gridGameObject, Color color)
		{
			MosaicEyeController = mosaicEyeController;
			LineProgress = lineProgress;
			GridGameObject = gridGameObject;
			Color = color;
		}

		public bool Destroyed { get; private set; }

		public void GenerateGroupRender()
		{
			// Renders from an earlier call are destroyed first, which lets this method rebuild
			// after the group list changes.
			if (GroupProgressRender != null)
				foreach (var groupColorRender in GroupProgressRender)
					groupColorRender.Destroy();

			GroupProgressRender = new GroupProgressRender[LineProgress.GroupProgressList.Count];
			foreach (int index in Helper.Traverse(LineProgress.GroupProgressList.Count))
				GroupProgressRender[index] = new GroupProgressRender(MosaicEyeController, LineProgress.GroupProgressList[index], GridGameObject, Color);

			// The refresh runs immediately, so new renders show the current group state right
			// away.
			Refresh();
		}

		public void OnUpdate(float elapse)
		{
			if (GroupProgressRender != null)
				foreach (var groupColorRender in GroupProgressRender)
					groupColorRender.OnUpdate(elapse);
		}

		public void SetVisible(bool visible)
		{
			foreach (var groupColorRender in GroupProgressRender)
				groupColorRender.SetVisible(visible);
		}

		public void Refresh()
		{
			foreach (var groupColorRender in GroupProgressRender)
				groupColorRender.Refresh();
		}

		public GroupProgressRender Find(GroupProgress groupProgress)
		{
			// Groups are matched by reference, and the result is null when the group has no
			// render.
			return GroupProgressRender.FirstOrDefault(g => g.GroupProgress == groupProgress);
		}

		public void Destroy()
		{
			if (!Destroyed)
			{
				// The flag is set before the children are destroyed, so a repeated call skips
				// them.
				Destroyed = true;
				if (GroupProgressRender != null)
					foreach (var groupColorRender in GroupProgressRender)
						groupColorRender.Destroy();
			}
		}
	}
}
