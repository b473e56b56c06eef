/*
 * Classifies where an element sits by scanning its visual tree. Two upward walks along the parent
 * chain look for a rotator or mediator host Grid, and a breadth-first downward walk from the
 * outermost Panel ancestor looks for a SwapChainPanel. ResolveContext runs all three scans and
 * folds the flags into one ContextType, falling back to Default when any scan throws.
 */
using TelvoVan.Universal.WinPhone.WinRT.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    /// <summary>
    /// Entry in the search list of ContainsGameEngine; visited is set once the entry's children
    /// have been queued.
    /// </summary>
    internal class GraphElem
    {
        public DependencyObject element { get; set; }
        public Boolean visited { get; set; }
    }

    internal class ContextResolver
    {
        /// <summary>
        /// The walk starts at the parent, so the target itself is never matched; it compares the
        /// runtime type name, so it finds a Grid subclass called AdRotatorControl.
        /// </summary>
        private static Boolean ContainsAdRotator(DependencyObject targetElement)
        {
            DependencyObject currentElement = VisualTreeHelper.GetParent(targetElement);
            while (currentElement != null)
            {
                if (currentElement is Grid && (currentElement as Grid).GetType().Name == "AdRotatorControl")
                    return true;
                currentElement = VisualTreeHelper.GetParent(currentElement);
            }
            return false;
        }

        /// <summary>
        /// Same upward walk as ContainsAdRotator, but it matches the Grid's Name property instead
        /// of its type.
        /// </summary>
        private static Boolean ContainsAdMediator(DependencyObject targetElement)
        {
            DependencyObject currentElement = VisualTreeHelper.GetParent(targetElement);
            while (currentElement != null)
            {
                if (currentElement is Grid && (currentElement as Grid).Name == "AdMediatorLayoutRoot")
                    return true;
                currentElement = VisualTreeHelper.GetParent(currentElement);
            }
            return false;
        }

        /// <summary>
        /// The list works as a queue: i only moves forward while children are appended, so the
        /// search is breadth-first. Only Panel.Children are followed, so a SwapChainPanel under a
        /// ContentControl or Border is not reached. A null root is never a Panel, so the loop ends
        /// and the result is false.
        /// </summary>
        private static Boolean ContainsGameEngine(DependencyObject targetElement)
        {
            Panel rootElement = GetRootElement(targetElement);
            List<GraphElem> stack = new List<GraphElem>();
            stack.Add(new GraphElem { element = rootElement, visited = false });
            for (int i = 0; i < stack.Count(); i++)
            {
                GraphElem current = stack[i];
                if (!current.visited)
                {
                    if (current.element is Panel)
                    {
                        foreach (DependencyObject child in (current.element as Panel).Children)
                        {
                            if (child is SwapChainPanel)
                                return true;
                            stack.Add(new GraphElem { element = child, visited = false });
                        }
                    }
                    current.visited = true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps overwriting rootElement, so the result is the outermost Panel ancestor, not the
        /// nearest; with no Panel ancestor the target itself is cast, giving null when it is not a
        /// Panel.
        /// </summary>
        private static Panel GetRootElement(DependencyObject target)
        {
            DependencyObject rootElement = target;
            DependencyObject parentElement = VisualTreeHelper.GetParent(target);
            while (parentElement != null)
            {
                if (parentElement is Panel)
                    rootElement = parentElement as Panel;
                parentElement = VisualTreeHelper.GetParent(parentElement);
            }
            return rootElement as Panel;
        }

        public static ContextType ResolveContext(UIElement targetElement)
        {
            Boolean IsGame;
            Boolean IsMediator;
            Boolean IsRotator;

            try 
            {
                IsGame = ContainsGameEngine(targetElement);
                IsMediator = ContainsAdMediator(targetElement);
                IsRotator = ContainsAdRotator(targetElement);
            }
            catch 
            {
                return ContextType.Default;
            }
            
            // The two branches check in opposite order: inside both hosts, an element with a
            // SwapChainPanel gives GameMediatorPlacement, and one without gives RotatorPlacement.
            if (IsGame)
            {   
                if (IsMediator)
                    return ContextType.GameMediatorPlacement;
                else if (IsRotator)
                    return ContextType.GameRotatorPlacement;
                else
                    return ContextType.GamePlacement;
            }
            else
            {
                if (IsRotator)
                    return ContextType.RotatorPlacement;
                else if (IsMediator)
                    return ContextType.MediatorPlacement;

                else
                    return ContextType.Default;
            }
        }
    }
}
