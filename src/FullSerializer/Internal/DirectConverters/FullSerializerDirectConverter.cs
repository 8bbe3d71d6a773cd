/*
 * Three direct converters map Unity's AnimationCurve, Bounds and GUIStyleState to and from a
 * dictionary of named fsData entries, one fixed key per member. DoSerialize writes each member
 * under its key and adds up the per-member fsResult values with +=, so a failing member is
 * recorded without stopping the rest. DoDeserialize reads the same keys back into the model passed
 * by ref, and CreateInstance supplies the empty object that deserialization then fills.
 */
namespace FullSerializer.Internal.DirectConverters {
    using UnityEngine;

    public class AnimationCurve_DirectConverter : fsDirectConverter<AnimationCurve> {
        protected override fsResult DoSerialize(AnimationCurve model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;
            // The key strings here must match the ones read in DoDeserialize; renaming one on only
            // one side leaves that member unread.
            result += SerializeMember(serialized, null, "keys", model.keys);
            result += SerializeMember(serialized, null, "preWrapMode", model.preWrapMode);
            result += SerializeMember(serialized, null, "postWrapMode", model.postWrapMode);
            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref AnimationCurve model) {
            var result = fsResult.Success;
            { var t = model.keys; result += DeserializeMember(data, null, "keys", out t); model.keys = t; }
            { var t = model.preWrapMode; result += DeserializeMember(data, null, "preWrapMode", out t); model.preWrapMode = t; }
            { var t = model.postWrapMode; result += DeserializeMember(data, null, "postWrapMode", out t); model.postWrapMode = t; }
            return result;
        }

        /// <summary>
        /// Returns a new curve with no keys and ignores the data argument, because DoDeserialize
        /// sets the keys and both wrap modes afterwards.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new AnimationCurve();
        }
    }

    public class Bounds_DirectConverter : fsDirectConverter<Bounds> {
        protected override fsResult DoSerialize(Bounds model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;
            result += SerializeMember(serialized, null, "center", model.center);
            result += SerializeMember(serialized, null, "size", model.size);
            return result;
        }

        /// <summary>
        /// Bounds is a struct, so the assignments below reach the caller's value only because model
        /// is passed by ref.
        /// </summary>
        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref Bounds model) {
            var result = fsResult.Success;
            { var t = model.center; result += DeserializeMember(data, null, "center", out t); model.center = t; }
            { var t = model.size; result += DeserializeMember(data, null, "size", out t); model.size = t; }
            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new Bounds();
        }
    }

    public class GUIStyleState_DirectConverter : fsDirectConverter<GUIStyleState> {
        protected override fsResult DoSerialize(GUIStyleState model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;
            result += SerializeMember(serialized, null, "background", model.background);
            result += SerializeMember(serialized, null, "textColor", model.textColor);
            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref GUIStyleState model) {
            var result = fsResult.Success;
            { var t = model.background; result += DeserializeMember(data, null, "background", out t); model.background = t; }
            { var t = model.textColor; result += DeserializeMember(data, null, "textColor", out t); model.textColor = t; }
            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new GUIStyleState();
        }
    }
}
