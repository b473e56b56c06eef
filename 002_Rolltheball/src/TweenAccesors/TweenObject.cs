/*
 * TweenObject is a Vector that the tween engine can target through Vector2Accessor; it carries an
 * easing equation that starts as easeInOutBack and can be replaced through Equation.
 */
using Microsoft.Xna.Framework;
using TweenEngine;

namespace TweenAccesors
{
    public class TweenObject : Vector, IBaseAcessor
    {
        TweenEquation equation;

        public TweenEquation Equation
        {
            get { return equation; }
            set { equation = value; }
        }

        public TweenObject()
            : base()
        {
            equation = TweenEquations.easeInOutBack;
        }
    }
}
