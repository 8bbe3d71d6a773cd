// Stand-in of the FullSerializer library (not its code): the converter types a model names with
// [fsObject(Converter = ...)], the base of the game's ModelConverter and of the direct converters
// in src/FullSerializer, with SerializeMember/DeserializeMember for their members.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public sealed class fsObjectAttribute : System.Attribute
    {
        /// <summary>The fsBaseConverter type that reads and writes the model instead of the serializer's own rules.</summary>
        public Type Converter { get; set; }
    }

    public abstract class fsBaseConverter
    {
        /// <summary>The serializer that runs this converter; set when it takes the converter on.</summary>
        public fsSerializer Serializer { get; set; }

        /// <summary>The object that TryDeserialize then fills, made when the caller passes none.</summary>
        public virtual object CreateInstance(fsData data, Type storageType) => fsSerializer.NewInstance(storageType);

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);
        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, T value)
        {
            var result = Serializer.TrySerialize(typeof(T), overrideConverterType, value, out var serialized);
            if (result.Succeeded) data[name] = serialized;
            return result;
        }

        /// <summary>Reads data[name] as a T; a missing member fails and gives default(T).</summary>
        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, Type overrideConverterType, string name, out T value)
        {
            value = default(T);
            if (!data.TryGetValue(name, out var member)) return fsResult.Fail("Unable to find member \"" + name + "\"");
            object storage = null;
            var result = Serializer.TryDeserialize(member, typeof(T), overrideConverterType, ref storage);
            if (result.Succeeded && storage != null) value = (T)storage;
            return result;
        }
    }

    /// <summary>A converter that decides by type which models it takes (fsSerializer.AddConverter).</summary>
    public abstract class fsConverter : fsBaseConverter
    {
        public abstract bool CanProcess(Type type);
    }

    /// <summary>A converter for exactly one model type, which it reads from and writes to a JSON object.</summary>
    public abstract class fsDirectConverter : fsBaseConverter
    {
        public abstract Type ModelType { get; }
    }

    public abstract class fsDirectConverter<TModel> : fsDirectConverter
    {
        public override Type ModelType => typeof(TModel);

        public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var members = new Dictionary<string, fsData>();
            var result = DoSerialize((TModel)instance, members);
            serialized = new fsData(members);
            return result;
        }

        public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsDictionary) return fsResult.Fail("Expected a JSON object for " + typeof(TModel) + ", got " + data.Type);
            var model = (TModel)instance;
            var result = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);
        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }
}
