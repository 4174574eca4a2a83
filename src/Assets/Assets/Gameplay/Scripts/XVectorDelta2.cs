/*
 * A displacement in a tagged 2D space. It adds to and subtracts from other displacements, scales
 * by floats, and moves XVector2 positions of the same space. Map adds the offset and BackMap
 * subtracts it. The operators are built on Multiply, Plus, Invert, Map and BackMap, so position
 * plus delta gives a position, while delta plus or minus delta gives a delta.
 */
using UnityEngine;

namespace GameLogic
{
    public struct XVectorDelta2<T> : IElement<T>,
        IBilinearMap2<T, T>,
        IVectorSpace<XVectorDelta2<T>>,
        IInvertable<XVectorDelta2<T>>,
        ILinearMap2<T, T>
         where T : LinearSpace2
    {
        public XVectorDelta2(Vector2 vector)
        {
            Vector2Prop = vector;
        }

        public XVectorDelta2(float x, float y)
        {
            Vector2Prop = new Vector2(x, y);
        }

        private Vector2 Vector2Prop;
        public Vector2 Vector2
        {
            get { return Vector2Prop; }
        }

        /// <summary>
        /// Negates both components: (2, -3) becomes (-2, 3).
        /// </summary>
        public XVectorDelta2<T> Invert
        {
            get
            {
                return new XVectorDelta2<T>(-Vector2Prop);
            }
        }

        public float X
        {
            get
            {
                return Vector2Prop.x;
            }
            set
            {
                Vector2Prop.x = value;
            }
        }

        public float Y
        {
            get
            {
                return Vector2Prop.y;
            }
            set
            {
                Vector2Prop.y = value;
            }
        }

        public XVector2<T> Map(XVector2<T> value)
        {
            return new XVector2<T>(value.Vector2 + Vector2Prop);
        }

        public XVector2<T> BackMap(XVector2<T> value)
        {
            return new XVector2<T>(value.Vector2 - Vector2Prop);
        }

        public XVectorDelta2<T> Multiply(float a)
        {
            return new XVectorDelta2<T>(Vector2Prop * a);
        }

        public XVectorDelta2<T> Plus(XVectorDelta2<T> other)
        {
            return new XVectorDelta2<T>(Vector2Prop + other.Vector2Prop);
        }

        public static XVectorDelta2<T> operator *(XVectorDelta2<T> x, float a)
        {
            return x.Multiply(a);
        }

        /// <summary>
        /// Divides by multiplying with 1/a; a = 4 turns (8, 2) into (2, 0.5).
        /// </summary>
        public static XVectorDelta2<T> operator /(XVectorDelta2<T> x, float a)
        {
            return x.Multiply(1f / a);
        }

        public static XVectorDelta2<T> operator +(XVectorDelta2<T> x, XVectorDelta2<T> y)
        {
            return x.Plus(y);
        }

        /// <summary>
        /// Computed as x plus the inverse of y: (5, 1) - (2, 3) = (3, -2).
        /// </summary>
        public static XVectorDelta2<T> operator -(XVectorDelta2<T> x, XVectorDelta2<T> y)
        {
            return x.Plus(y.Invert);
        }

        /// <summary>
        /// Moves a position by the offset: (1, 1) + (2, 0) = (3, 1).
        /// </summary>
        public static XVector2<T> operator +(XVector2<T> x, XVectorDelta2<T> y)
        {
            return y.Map(x);
        }

        /// <summary>
        /// Moves a position back by the offset, which undoes the position-plus-delta operator.
        /// </summary>
        public static XVector2<T> operator -(XVector2<T> x, XVectorDelta2<T> y)
        {
            return y.BackMap(x);
        }
    }
}
