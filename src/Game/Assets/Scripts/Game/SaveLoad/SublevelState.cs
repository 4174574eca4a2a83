/*
 * Holds the saved state of one sublevel: its level number, star count and state type. The star
 * count and state type are each kept twice, as a logic value and a visual value. The class
 * converts all of this to and from a MiniJSON dictionary, writing enums as ints and reading them
 * back by casting.
 */
using MiniJSON;
using Utils;

namespace GameLogic
{
    public class SublevelState : IDeserializable, ISerializable
    {
        private const string LevelNumberParam = "levelNumber";
        private const string StarLogicParam = "starLogic";
        private const string StarVisualParam = "starVisual";
        private const string StateTypeLogicParam = "stateTypeLogic";
        /// <summary>
        /// The stored key reads "stateTypeLogicVisual"; Serialize and Deserialize share this
        /// constant, so changing it stops data written with the old key from restoring the visual
        /// state type.
        /// </summary>
        private const string StateTypeVisualParam = "stateTypeLogicVisual";

        public LevelNumber LevelNumber;
        public int StarLogic;
        public int StarVisual;
        public SublevelStateType StateTypeLogic;
        public SublevelStateType StateTypeVisual;

        public SublevelState() {}

        public SublevelState(LevelNumber levelNumber, int starLogic, SublevelStateType stateTypeLogic)
        {
            LevelNumber = levelNumber;
            StarLogic = starLogic;
            StateTypeLogic = stateTypeLogic;

            // A new state starts with its visual copies equal to the logic values.
            StarVisual = starLogic;
            StateTypeVisual = stateTypeLogic;
        }

        /// <summary>
        /// Each key is read through dict.Deserialize with a converter that matches the field's
        /// type.
        /// </summary>
        public void Deserialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
            dict.Deserialize(ref LevelNumber, LevelNumberParam, MiniJsonHelper.ConvertType<LevelNumber>);
            dict.Deserialize(ref StarLogic, StarLogicParam, MiniJsonHelper.ConvertInt);
            dict.Deserialize(ref StarVisual, StarVisualParam, MiniJsonHelper.ConvertInt);
            dict.Deserialize(ref StateTypeLogic, StateTypeLogicParam, MiniJsonHelper.ConvertEnum<SublevelStateType>(i => (SublevelStateType) i));
            dict.Deserialize(ref StateTypeVisual, StateTypeVisualParam, MiniJsonHelper.ConvertEnum<SublevelStateType>(i => (SublevelStateType) i));
        }

        public void Serialize(System.Collections.Generic.Dictionary<string, object> dict)
        {
            dict.Add(LevelNumberParam, LevelNumber, MiniJsonHelper.SerializeType);
            dict.Add(StarLogicParam, StarLogic);
            dict.Add(StarVisualParam, StarVisual);
            // Enums are written as their int value, which the ConvertEnum casts in Deserialize
            // turn back into SublevelStateType.
            dict.Add(StateTypeLogicParam, (int) StateTypeLogic);
            dict.Add(StateTypeVisualParam, (int) StateTypeVisual);
        }
    }
}
