/*
 * Walks the Silverlight element tree upward to find ancestors and downward to find descendants, by
 * predicate, exact type or element Name. Upward searches start with the given object itself and
 * stop at the root, returning null. GetVisuals yields the whole subtree lazily, and the recursive
 * descendant lookups take the first match in its order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace ObreNo.Common.Data
{
	public static class TreeHelper
	{
		/// <summary>
		/// Tests the start object first, then climbs by logical Parent, falling back to the visual
		/// parent when that is null; a non-FrameworkElement ends the search.
		/// </summary>
		public static DependencyObject FindAncestor(DependencyObject dependencyObject, Func<DependencyObject, bool> predicate)
		{
			if (predicate(dependencyObject))
			{
				return dependencyObject;
			}

			DependencyObject parent = null;
			var fe = dependencyObject as FrameworkElement;
			if (fe != null)
			{
				parent = fe.Parent ?? VisualTreeHelper.GetParent(fe);
			}

			if (parent != null)
			{
				return FindAncestor(parent, predicate);
			}

			return null;
		}
	
		/// <summary>
		/// Climbs visual parents only, so a match can be depObj itself; the first object assignable
		/// to T wins.
		/// </summary>
		public static T GetVisualAncestor<T>(DependencyObject depObj) where T : DependencyObject
		{
			while (depObj != null)
			{
				if (depObj is T)
				{
					return (T)depObj;
				}
				depObj = VisualTreeHelper.GetParent(depObj);
			}
			return null;
		}

		/// <summary>
		/// Follows logical Parent only and matches the exact type, not subclasses; the child itself
		/// is never tested.
		/// </summary>
		public static FrameworkElement GetParent(FrameworkElement child, Type targetType)
		{
			var p = child.Parent;
			if (p != null)
			{
				if (p.GetType() == targetType)
				{
					return (FrameworkElement)p;
				}
				return GetParent((FrameworkElement)p, targetType);
			}
			return null;
		}

		/// <summary>
		/// Looks at direct visual children only, in child order, matching the exact type.
		/// </summary>
		public static DependencyObject GetDescendent(DependencyObject parent, Type targetType)
		{
			var cc = VisualTreeHelper.GetChildrenCount(parent);
			for (var i = 0; i < cc; i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				if (child.GetType() == targetType)
				{
					return child;
				}
			}
			return null;
		}

		public static DependencyObject GetDescendent(DependencyObject parent, string name)
		{
			var cc = VisualTreeHelper.GetChildrenCount(parent);
			for (var i = 0; i < cc; i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				var fe = child as FrameworkElement;
				if (fe != null && fe.Name.Equals(name))
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Both type and Name must match; a T ancestor with another name is skipped and the climb
		/// continues.
		/// </summary>
		public static T GetVisualAncestor<T>(DependencyObject depObj, string name) where T : DependencyObject
		{
			while (depObj != null)
			{
				if (depObj is T)
				{
					var fe = depObj as FrameworkElement;
					if (fe != null && fe.Name.Equals(name))
					{
						return (T)depObj;
					}
				}
				depObj = VisualTreeHelper.GetParent(depObj);
			}
			return null;
		}

		/// <summary>
		/// Yields depth-first, each child before its own children; e.g. a root with children A
		/// (holding A1) and B gives A, A1, B, never the root.
		/// </summary>
		public static IEnumerable<DependencyObject> GetVisuals(this DependencyObject root)
		{
			var count = VisualTreeHelper.GetChildrenCount(root);
			for (var i = 0; i < count; i++)
			{
				var child = VisualTreeHelper.GetChild(root, i);
				yield return child;
				foreach (var descendants in GetVisuals(child))
				{
					yield return descendants;
				}
			}
		}

		public static DependencyObject GetDescendentRecursive(DependencyObject parent, string name)
		{
			foreach (DependencyObject dependencyObject in GetVisuals(parent))
			{
				var fe = dependencyObject as FrameworkElement;
				if (fe != null && fe.Name.Equals(name))
				{
					return dependencyObject;
				}
			}
			return null;
		}

		public static DependencyObject GetDescendentRecursive(DependencyObject parent, Type targetType)
		{
			foreach (DependencyObject dependencyObject in GetVisuals(parent))
			{
				var type = dependencyObject.GetType();
				if (type == targetType)
				{
					return dependencyObject;
				}
			}
			return null;
		}
		}

	
}
