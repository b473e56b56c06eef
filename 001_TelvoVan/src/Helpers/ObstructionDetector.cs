/*
 * Decides whether a target element is covered by hit-testing the areas of four marker elements, in
 * the host coordinates of the target's topmost visual ancestor, and checking whether the first
 * element hit over each area belongs to that marker. The first marker that fails stops the checks
 * and names the covering element. In test mode, the outermost ancestor still above that marker
 * gets a red overlay in its parent panel. Separate helpers report scaling of an element's window
 * bounds and swap a rectangle's axes outside portrait orientation.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace TelvoVan.Helpers
{
    internal static class ObstructionDetector
    {
        /// <summary>
        /// True when the rounded window bounding box matches neither the layout size nor that size
        /// swapped, so a 90-degree rotation alone is not counted. A 100x50 element with 50x100
        /// bounds is not scaled; with 200x100 bounds it is.
        /// </summary>
        public static bool IsElementScaled(FrameworkElement uiElement)
        {
            var bounds = uiElement.TransformToVisual(Window.Current.Content)
                .TransformBounds(new Rect(0, 0, uiElement.ActualWidth, uiElement.ActualHeight));

            return
                (!(Math.Abs(Math.Round(uiElement.ActualHeight) - Math.Round(bounds.Height)) < 0.1 &&
                   Math.Abs(Math.Round(uiElement.ActualWidth) - Math.Round(bounds.Width)) < 0.1))
                &&
                    (!(Math.Abs(Math.Round(uiElement.ActualHeight) - Math.Round(bounds.Width)) < 0.1 &&
                       Math.Abs(Math.Round(uiElement.ActualWidth) - Math.Round(bounds.Height)) < 0.1));
        }

        /// <summary>
        /// Returns the topmost visual ancestor. A target with no parent yields null, and
        /// IsElementObstructed then reports false.
        /// </summary>
        private static UIElement GetRootElement(DependencyObject target)
        {
            var parent = VisualTreeHelper.GetParent(target);

            while (parent != null)
            {
                if (VisualTreeHelper.GetParent(parent) == null)
                {
                    return parent as UIElement;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as UIElement;
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so culpritElement comes from the first failing
        /// marker and may be null when nothing was hit there. Any exception is reported as not
        /// obstructed.
        /// </summary>
        public static bool IsElementObstructed(FrameworkElement target, FrameworkElement visibilityCheckMarker1, FrameworkElement visibilityCheckMarker2, FrameworkElement visibilityCheckMarker3, FrameworkElement visibilityCheckMarker4, out FrameworkElement culpritElement, bool isTest)
        {
            culpritElement = null;

            try
            {
                var rootContent = GetRootElement(target);
                if (rootContent == null)
                    return false;

                try
                {
                    return !(IsElementOnTop(rootContent, visibilityCheckMarker1, out culpritElement, isTest) &&
                             IsElementOnTop(rootContent, visibilityCheckMarker2, out culpritElement, isTest) &&
                             IsElementOnTop(rootContent, visibilityCheckMarker3, out culpritElement, isTest) &&
                             IsElementOnTop(rootContent, visibilityCheckMarker4, out culpritElement, isTest));
                }
                catch
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the highest ancestor of the covering element that is still judged above target.
        /// The cast holds because the start and each accepted parent are FrameworkElements.
        /// </summary>
        private static FrameworkElement GetRootCoveringElement(UIElement rootContent, FrameworkElement target, DependencyObject culpritElement)
        {
            var traversedCulprit = culpritElement;
            // The climb ends at the visual root or at an ancestor that is not a FrameworkElement.
            while (VisualTreeHelper.GetParent(traversedCulprit) is FrameworkElement parent && IsElementOnTop(rootContent, target, parent))
            {
                traversedCulprit = parent;
            }

            return (FrameworkElement)traversedCulprit;
        }

        /// <summary>
        /// Compares each element's index in its own hit-test list, with earlier meaning higher, so
        /// true means secondElement lies above firstElement: indices 3 and 0 give true. An element
        /// that is not hit has index -1, so a missing firstElement gives false.
        /// </summary>
        private static bool IsElementOnTop(UIElement rootContent, FrameworkElement firstElement,
            FrameworkElement secondElement)
        {
            var firstMatrix = firstElement.TransformToVisual(rootContent);
            var secondMatrix = secondElement.TransformToVisual(rootContent);
            var visibilityCheckRectangle1 = firstMatrix.TransformBounds(new Rect(0, 0,
                firstElement.ActualWidth,
                firstElement.ActualHeight));

            var visibilityCheckRectangle2 = secondMatrix.TransformBounds(new Rect(0, 0,
                secondElement.ActualWidth,
                secondElement.ActualHeight));

            var elementsOnTop = VisualTreeHelper.FindElementsInHostCoordinates(visibilityCheckRectangle1, rootContent);
            var elementsOnTopSecond = VisualTreeHelper.FindElementsInHostCoordinates(visibilityCheckRectangle2, rootContent);

            var firstResult = elementsOnTop.ToList();
            var secondResult = elementsOnTopSecond.ToList();

            if (firstResult.Count > 0 && secondResult.Count > 0)
            {
                var firstIndex = firstResult.IndexOf(firstElement);
                var secondIndex = secondResult.IndexOf(secondElement);

                return firstIndex > secondIndex;
            }

            return false;
        }

        private static bool IsElementOnTop(UIElement rootContent, FrameworkElement marker, out FrameworkElement culpritElement, bool isTest)
        {
            culpritElement = null;

            var matrix = marker.TransformToVisual(rootContent);
            // The one-pixel inset keeps elements that only touch the marker's edges out of the hit
            // test: a 10x10 marker tests the 8x8 area at (1,1).
            var visibilityCheckRectangle1 = matrix.TransformBounds(new Rect(1, 1,
                marker.ActualWidth - 2,
                marker.ActualHeight - 2));

            var elementsOnTop = VisualTreeHelper.FindElementsInHostCoordinates(visibilityCheckRectangle1, rootContent).ToList();
            if (elementsOnTop.Count == 0)
                return false;

            // The first hit is taken as the topmost element; the check passes when it is the
            // marker itself or one of the marker's visual descendants.
            if (IsElementChildOf(elementsOnTop.First(), marker))
            {
                return true;
            }

            culpritElement = (FrameworkElement)elementsOnTop.First();
            var rootCoveringElement = GetRootCoveringElement(rootContent, marker, (FrameworkElement)elementsOnTop.First());

            // The overlay goes on the outermost covering ancestor rather than the raw hit, and
            // only in test mode.
            if (isTest)
            {
                AddCollisionMarker(rootCoveringElement);
            }
            
            return false;
        }

        /// <summary>
        /// Outside portrait orientation the axes are swapped: (10, 20, 300, 100) becomes (20, 10,
        /// 100, 300).
        /// </summary>
        public static Rect TransformBoundsToPortrait(Rect bounds)
        {
            if (Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().Orientation ==
                Windows.UI.ViewManagement.ApplicationViewOrientation.Portrait)
            {
                return bounds;
            }
            return new Rect(bounds.Y, bounds.X, bounds.Height, bounds.Width);
        }

        private static void AddCollisionMarker(FrameworkElement culpritFrameworkElement)
        {
            // Copies the culprit's size, margin, alignment and render transform, and below that
            // its grid cell, so the translucent red border lands on the same spot in the same
            // parent.
            var markerForCollision = new Border()
            {
                Background = new SolidColorBrush(Color.FromArgb(200, 255, 0, 0)),
                Margin = culpritFrameworkElement.Margin,
                Width = culpritFrameworkElement.ActualWidth,
                Height = culpritFrameworkElement.ActualHeight,
                VerticalAlignment = culpritFrameworkElement.VerticalAlignment,
                HorizontalAlignment = culpritFrameworkElement.HorizontalAlignment,
                RenderTransform = culpritFrameworkElement.RenderTransform,
                RenderTransformOrigin = culpritFrameworkElement.RenderTransformOrigin
            };
            markerForCollision.SetValue(Grid.RowProperty, culpritFrameworkElement.GetValue(Grid.RowProperty));
            markerForCollision.SetValue(Grid.ColumnProperty, culpritFrameworkElement.GetValue(Grid.ColumnProperty));
            // Raising the z-index one above the culprit's draws the overlay over it. A culprit
            // whose logical parent is not a Panel gets no overlay.
            markerForCollision.SetValue(Canvas.ZIndexProperty, (int)culpritFrameworkElement.GetValue(Canvas.ZIndexProperty) + 1);

            var culpritParent = culpritFrameworkElement.Parent as Panel;
            if (culpritParent != null)
            {
                culpritParent.Children.Add(markerForCollision);
            }
        }

        /// <summary>
        /// Starts at element itself, so an element counts as its own child, as does any visual
        /// descendant of parent.
        /// </summary>
        private static bool IsElementChildOf(DependencyObject element, DependencyObject parent)
        {
            var tree = element;
            while (tree != null)
            {
                if (tree == parent)
                    return true;

                tree = VisualTreeHelper.GetParent(tree);
            }
            return false;
        }
    }
}
