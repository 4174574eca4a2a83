/*
 * A Unity Vector2 tagged with the linear space it belongs to, so positions from different spaces
 * have different types.
 */
using UnityEngine;

namespace GameLogic
{
    public struct XVector2<T> : IElement<T> where T : LinearSpace2
    {
        public XVector2(Vector2 vector)
        {
            Vector2Prop = vector;
        }

        public XVector2(float x, float y)
        {
            Vector2Prop = new Vector2(x, y);
        }

        private Vector2 Vector2Prop;
        public Vector2 Vector2
        {
            get { return Vector2Prop; }
        }

        /// <summary>
        /// The setters change only this copy, because the type is a struct.
        /// </summary>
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
    }
}
