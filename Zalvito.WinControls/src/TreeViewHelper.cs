/*
 * Extension methods that expand every node of a TreeView, or select a given data item in it, by
 * walking TreeViewItem containers recursively. Child containers exist only after their parent is
 * expanded and generated. So when a generator is not yet ready, each method subscribes to its
 * StatusChanged event and resumes there, and that deeper work finishes after the call has
 * returned. Items with no generated container are skipped.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public static class TreeViewHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExpandAll(this TreeView treeView)
        {
            InnerExpandAll(treeView);
        }

        // Based on MSDN article http://msdn.microsoft.com/en-us/library/bb613554.aspx
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void InnerExpandAll(ItemsControl d)
        {
            foreach (var c in d.Items)
            {
                var currentContainer = d.ItemContainerGenerator.ContainerFromItem(c) as TreeViewItem;
                // Leaves and items without a container are not expanded.
                if (currentContainer == null || currentContainer.Items.Count == 0) continue;

                currentContainer.IsExpanded = true;
                if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    // The handler variable is declared before assignment so the lambda can
                    // unsubscribe itself once containers are generated; earlier status changes
                    // leave it attached.
                    EventHandler eh = null;
                    eh = (s, e) =>
                    {
                        if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            InnerExpandAll(currentContainer);
                            currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                        }
                    };
                    currentContainer.ItemContainerGenerator.StatusChanged += eh;
                }
                else
                {
                    InnerExpandAll(currentContainer);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SelectItem(this TreeView treeView, object item)
        {
            // The found-or-not result is discarded.
            InnerSelectItem(treeView, item);
        }

        // Based on MSDN article http://msdn.microsoft.com/en-us/library/bb613554.aspx
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool InnerSelectItem(ItemsControl d, object itemToSelect)
        {
            foreach (var c in d.Items)
            {
                var currentContainer = d.ItemContainerGenerator.ContainerFromItem(c) as TreeViewItem;
                // Compares by reference, since both operands are typed object, so an equal but
                // distinct object does not match. Direct children are searched before any node is
                // expanded.
                if (c == itemToSelect && currentContainer != null) // look in the root nodes first
                {
                    currentContainer.IsSelected = true;
                    currentContainer.BringIntoView();
                    currentContainer.Focus();
                    return true;
                }
            }

            foreach (var c in d.Items)
            {
                var currentContainer = d.ItemContainerGenerator.ContainerFromItem(c) as TreeViewItem;
                if (currentContainer == null || currentContainer.Items.Count == 0) continue;

                // Each child is expanded to search it, and set back to its previous state if the
                // item was not found below it.
                bool oldState = currentContainer.IsExpanded;
                currentContainer.IsExpanded = true;
                if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    EventHandler eh = null;
                    eh = (s, e) =>
                    {
                        if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            // A deferred search collapses the node when it fails, regardless of
                            // oldState. Its result cannot reach the caller, because the outer loop
                            // has already moved on to later siblings and may return false.
                            if (!InnerSelectItem(currentContainer, itemToSelect))
                            {
                                currentContainer.IsExpanded = false;
                            }
                            currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                        }
                    };
                    currentContainer.ItemContainerGenerator.StatusChanged += eh;
                }
                else
                {
                    if (InnerSelectItem(currentContainer, itemToSelect)) return true;
                    else currentContainer.IsExpanded = oldState;
                }
            }
            return false;
        }
    }
}
