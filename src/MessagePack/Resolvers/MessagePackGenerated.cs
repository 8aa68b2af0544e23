/*
 * Turns the game's save-data classes into MessagePack bytes and back, storing each object as a
 * positional array of its fields. GeneratedResolver answers formatter requests: FormatterCache<T>
 * asks GeneratedResolverGetFormatterHelper once per type, and the helper maps ten known types to
 * an index and builds the matching formatter. Any other type gets null, so a later resolver in the
 * chain can serve it; GameSerializer registers this resolver ahead of BuiltinResolver. Each
 * formatter writes nil for a null object. Otherwise it writes an array header with a fixed field
 * count, then the fields in order, and it reads them back by position.
 */
#pragma warning disable 219
#pragma warning disable 168

namespace MessagePack.Resolvers
{
    using System;
    using MessagePack;

    /// <summary>
    /// Serves formatters for the save-data types and their list and map containers. A null result
    /// leaves other types, such as string, to the next resolver in the chain.
    /// </summary>
    public class GeneratedResolver : global::MessagePack.IFormatterResolver
    {
        /// <summary>
        /// The constructor is private, so Instance below is the only object of this class.
        /// </summary>
        GeneratedResolver()
        {

        }

        /// <summary>
        /// Reads a static field of FormatterCache&lt;T&gt;, so after the first call for a type
        /// there is no lookup and no allocation.
        /// </summary>
        public global::MessagePack.Formatters.IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.formatter;
        }

        public static readonly global::MessagePack.IFormatterResolver Instance = new GeneratedResolver();

        /// <summary>
        /// The runtime runs this static constructor once for each closed type T, so each formatter
        /// is built once and then shared. For a type outside the lookup table, formatter stays
        /// null.
        /// </summary>
        static class FormatterCache<T>
        {
            public static readonly global::MessagePack.Formatters.IMessagePackFormatter<T> formatter;

            static FormatterCache()
            {
                var f = GeneratedResolverGetFormatterHelper.GetFormatter(typeof(T));
                if (f != null)
                {
                    // The cast holds because the helper's switch pairs each type with a formatter
                    // for that same type.
                    formatter = (global::MessagePack.Formatters.IMessagePackFormatter<T>)f;
                }
            }
        }
    }

    internal static class GeneratedResolverGetFormatterHelper
    {
        /// <summary>
        /// Maps each supported type to the case index used in GetFormatter's switch. When a type is
        /// added, its key here and its case below must be kept in step.
        /// </summary>
        static readonly global::System.Collections.Generic.Dictionary<Type, int> lookup;

        static GeneratedResolverGetFormatterHelper()
        {
            lookup = new global::System.Collections.Generic.Dictionary<Type, int>(10)
            {
                {typeof(global::System.Collections.Generic.List<System.String>), 0 },
                {typeof(global::System.Collections.Generic.Dictionary<System.String, SnapPointData>), 1 },
                {typeof(global::System.Collections.Generic.List<BaseData>), 2 },
                {typeof(global::System.Collections.Generic.Dictionary<System.String, LockedSectionData>), 3 },
                {typeof(GeneratorData), 4 },
                {typeof(SnapPointData), 5 },
                {typeof(RefData), 6 },
                {typeof(BaseData), 7 },
                {typeof(LockedSectionData), 8 },
                {typeof(GameData), 9 },
            };
        }

        internal static object GetFormatter(Type t)
        {
            int key;
            // Unknown types return null, and so does any index without a case.
            if (!lookup.TryGetValue(t, out key)) return null;

            switch (key)
            {
                // The list and map formatters come from the library. Their string keys and
                // elements come from whichever resolver supplies string, and their SnapPointData,
                // BaseData and LockedSectionData items come from the cases below.
                case 0: return new MessagePack.Formatters.ListFormatter<string>();
                case 1: return new MessagePack.Formatters.DictionaryFormatter<string, SnapPointData>();
                case 2: return new MessagePack.Formatters.ListFormatter<BaseData>();
                case 3: return new MessagePack.Formatters.DictionaryFormatter<string, LockedSectionData>();
                // Cases 4 to 9 return the formatters below. Each call makes a new instance, but
                // FormatterCache calls this only once per type.
                case 4: return new MessagePack.Formatters.GeneratorDataFormatter();
                case 5: return new MessagePack.Formatters.SnapPointDataFormatter();
                case 6: return new MessagePack.Formatters.RefDataFormatter();
                case 7: return new MessagePack.Formatters.BaseDataFormatter();
                case 8: return new MessagePack.Formatters.LockedSectionDataFormatter();
                case 9: return new MessagePack.Formatters.GameDataFormatter();
                default: return null;
            }
        }
    }
}

#pragma warning disable 168
#pragma warning restore 219


#pragma warning disable 219
#pragma warning disable 168

namespace MessagePack.Formatters
{
    using System;
    using MessagePack;


    /// <summary>
    /// GeneratorData is stored as a one-element array holding numLeft as an unsigned 32-bit
    /// integer.
    /// </summary>
    public sealed class GeneratorDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<GeneratorData>
    {
        public GeneratorDataFormatter()
        {

        }

        /// <summary>
        /// Returns the number of bytes written, which the caller adds to its own offset. bytes is
        /// passed by ref because a write can replace it with a larger array.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, GeneratorData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                // A null value becomes a single nil byte, which Deserialize detects and reads back
                // as null.
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // The fix-array header is one byte, so it can hold counts of at most 15. The
            // formatters here write counts from 1 to 6.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            offset += global::MessagePack.MessagePackBinary.WriteUInt32(ref bytes, offset, value.numLeft);
            return offset - startOffset;
        }

        /// <summary>
        /// readSize reports the total bytes consumed, from the array header through the last
        /// element, so an enclosing formatter can step past this object.
        /// </summary>
        public GeneratorData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                // A nil marker is one byte long.
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // length is the element count actually stored, which may differ from the count this
            // formatter writes.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            // Fields missing from a shorter array keep these defaults, so an empty array gives
            // numLeft 0.
            var __numLeft__ = default(uint);

            // A continue inside the switch still runs the loop's increment, so offset advances by
            // each element's readSize. SnapPointDataFormatter gets the same result with break and
            // an explicit add.
            for (int i = 0; i < length; i++, offset += readSize)
            {
                switch (i)
                {
                    case 0:
                        __numLeft__ = MessagePackBinary.ReadUInt32(bytes, offset, out readSize);
                        continue;
                    // Elements beyond the known fields are skipped whole. With length 3, for
                    // example, index 0 fills numLeft and indexes 1 and 2 are passed over.
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        continue;
                }
            }

            readSize = offset - startOffset;

            var ____result = new GeneratorData();
            ____result.numLeft = __numLeft__;
            return ____result;
        }
    }


    /// <summary>
    /// SnapPointData is a two-element array: the list of snappable ref IDs, then a name-keyed map
    /// of nested SnapPointData.
    /// </summary>
    public sealed class SnapPointDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<SnapPointData>
    {
        public SnapPointDataFormatter()
        {

        }

        public int Serialize(ref byte[] bytes, int offset, SnapPointData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 2);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<System.String>>().Serialize(ref bytes, offset, value.snappablesRefs, formatterResolver);
            // The map's values come back to this formatter through the resolver, so the nesting
            // depth follows the data.
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<System.String, SnapPointData>>().Serialize(ref bytes, offset, value.snapPointMap, formatterResolver);
            return offset - startOffset;
        }

        public SnapPointData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __snappablesRefs__ = default(global::System.Collections.Generic.List<System.String>);
            var __snapPointMap__ = default(global::System.Collections.Generic.Dictionary<System.String, SnapPointData>);

            // Each case sets readSize, and the add after the switch moves offset past that
            // element.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __snappablesRefs__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<System.String>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __snapPointMap__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<System.String, SnapPointData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                
                offset += readSize;
            }

            readSize = offset - startOffset;

            var ____result = new SnapPointData();
            ____result.snappablesRefs = __snappablesRefs__;
            ____result.snapPointMap = __snapPointMap__;
            return ____result;
        }
    }


    /// <summary>
    /// RefData is a one-element array holding its id string.
    /// </summary>
    public sealed class RefDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<RefData>
    {
        public RefDataFormatter()
        {

        }

        public int Serialize(ref byte[] bytes, int offset, RefData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            offset += formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref bytes, offset, value.id, formatterResolver);
            return offset - startOffset;
        }

        public RefData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __id__ = default(System.String);

            for (int i = 0; i < length; i++, offset += readSize)
            {
                switch (i)
                {
                    case 0:
                        __id__ = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        continue;
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        continue;
                }
            }

            readSize = offset - startOffset;

            // Built with the constructor that takes the id, after which id is assigned again from
            // the same value.
            var ____result = new RefData(__id__);
            ____result.id = __id__;
            return ____result;
        }
    }


    /// <summary>
    /// BaseData is a six-element array in the order name, x, y, generatorData, snapPointData,
    /// refData. This order is the stored format, so reordering these writes would break reading of
    /// existing files.
    /// </summary>
    public sealed class BaseDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<BaseData>
    {
        public BaseDataFormatter()
        {

        }

        public int Serialize(ref byte[] bytes, int offset, BaseData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // For example, a BaseData whose generatorData and snapPointData are null writes:
            // header 6, the name string, x and y as five-byte float32 values, two one-byte nils,
            // then the RefData array. The return value is the sum of those sizes.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 6);
            offset += formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref bytes, offset, value.name, formatterResolver);
            // x and y are written in float32 form, and ReadSingle reads them back at indexes 1 and
            // 2.
            offset += global::MessagePack.MessagePackBinary.WriteSingle(ref bytes, offset, value.x);
            offset += global::MessagePack.MessagePackBinary.WriteSingle(ref bytes, offset, value.y);
            offset += formatterResolver.GetFormatterWithVerify<GeneratorData>().Serialize(ref bytes, offset, value.generatorData, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<SnapPointData>().Serialize(ref bytes, offset, value.snapPointData, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<RefData>().Serialize(ref bytes, offset, value.refData, formatterResolver);
            return offset - startOffset;
        }

        public BaseData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            // Each field starts at its default, so a stored array of length 2 fills only name and
            // x, leaving y at 0 and the three object fields null.
            var __name__ = default(System.String);
            var __x__ = default(System.Single);
            var __y__ = default(System.Single);
            var __generatorData__ = default(GeneratorData);
            var __snapPointData__ = default(SnapPointData);
            var __refData__ = default(RefData);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __name__ = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __x__ = MessagePackBinary.ReadSingle(bytes, offset, out readSize);
                        break;
                    case 2:
                        __y__ = MessagePackBinary.ReadSingle(bytes, offset, out readSize);
                        break;
                    case 3:
                        __generatorData__ = formatterResolver.GetFormatterWithVerify<GeneratorData>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __snapPointData__ = formatterResolver.GetFormatterWithVerify<SnapPointData>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __refData__ = formatterResolver.GetFormatterWithVerify<RefData>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    // Index 6 and beyond, present only if a writer stored more fields, are skipped
                    // with ReadNextBlock.
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            readSize = offset - startOffset;

            // Fields are copied onto a new BaseData only after the whole array has been read.
            var ____result = new BaseData();
            ____result.name = __name__;
            ____result.x = __x__;
            ____result.y = __y__;
            ____result.generatorData = __generatorData__;
            ____result.snapPointData = __snapPointData__;
            ____result.refData = __refData__;
            return ____result;
        }
    }


    /// <summary>
    /// LockedSectionData is a one-element array holding the list of item ref IDs.
    /// </summary>
    public sealed class LockedSectionDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<LockedSectionData>
    {
        public LockedSectionDataFormatter()
        {

        }

        public int Serialize(ref byte[] bytes, int offset, LockedSectionData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<System.String>>().Serialize(ref bytes, offset, value.itemsRefs, formatterResolver);
            return offset - startOffset;
        }

        public LockedSectionData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __itemsRefs__ = default(global::System.Collections.Generic.List<System.String>);

            for (int i = 0; i < length; i++, offset += readSize)
            {
                switch (i)
                {
                    case 0:
                        __itemsRefs__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<System.String>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        continue;
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        continue;
                }
            }

            readSize = offset - startOffset;

            var ____result = new LockedSectionData();
            ____result.itemsRefs = __itemsRefs__;
            return ____result;
        }
    }


    /// <summary>
    /// GameData, the top-level saved object, is a three-element array: the list of BaseData
    /// objects, then the section-name map of LockedSectionData, then the version string.
    /// </summary>
    public sealed class GameDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<GameData>
    {
        public GameDataFormatter()
        {

        }

        public int Serialize(ref byte[] bytes, int offset, GameData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // Writing objects first places every BaseData and its nested data ahead of the locked
            // sections and the version in the byte stream.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 3);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<BaseData>>().Serialize(ref bytes, offset, value.objects, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<System.String, LockedSectionData>>().Serialize(ref bytes, offset, value.lockedSections, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<System.String>().Serialize(ref bytes, offset, value.version, formatterResolver);
            return offset - startOffset;
        }

        public GameData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __objects__ = default(global::System.Collections.Generic.List<BaseData>);
            var __lockedSections__ = default(global::System.Collections.Generic.Dictionary<System.String, LockedSectionData>);
            var __version__ = default(System.String);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Each BaseData in the list is read by BaseDataFormatter, reached through
                        // case 2's list formatter.
                        __objects__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.List<BaseData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        __lockedSections__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<System.String, LockedSectionData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __version__ = formatterResolver.GetFormatterWithVerify<System.String>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                offset += readSize;
            }

            readSize = offset - startOffset;

            // Built with the parameterless constructor, so version comes only from the stored
            // string. It stays null if the array has fewer than three elements.
            var ____result = new GameData();
            ____result.objects = __objects__;
            ____result.lockedSections = __lockedSections__;
            ____result.version = __version__;
            return ____result;
        }
    }

}

#pragma warning disable 168
#pragma warning restore 219
