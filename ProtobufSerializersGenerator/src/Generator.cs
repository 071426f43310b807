/*
 * Builds a protobuf-net RuntimeTypeModel from the public [ProtoContract] types of the given
 * assemblies, compiles it into a serializer assembly and copies that file into every existing
 * output directory. The assembly overload gathers the types, and the private Generate(Type[]) adds
 * enums directly and hands every other type to AddTypeToModel. AddTypeToModel recurses through
 * included subtypes and generic targets, sharing one HashSet so each type is registered once.
 * Contract base classes are flattened into the derived type's own message, and each inheritance
 * level gets its own block of tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Collections.Concurrent;
using ProtoBuf;
using ProtoBuf.Meta;
using TorneVik.Common;

namespace ProtobufSerializersGenerator
{
    public class Generator
    {
        /// <summary>
        /// Width of each level's tag block: tags become Tag + offset, with offset stepping by this
        /// value. For root base A, base B and type C, a tag 1 in each maps to 1, 101 and 201. Each
        /// level's own tags must stay below 100 for the blocks not to overlap.
        /// </summary>
        private const int MaxPropertiesPerDto = 100;

        /// <summary>
        /// Sink for every progress and failure message, settable by callers; the static constructor
        /// points it at the console.
        /// </summary>
        public static Action<string> Log { get; set; }

        static Generator()
        {
            Log = msg => Console.Out.WriteLine(msg);
        }

        public static void Generate(string dllName, string[] outputDirectories, params Assembly[] assemblies)
        {
            Log("Generating serializers...");
            
            var model = Generate(assemblies);
            // EnumPassthru makes HttpStatusCode values be written as plain numbers, without being
            // checked against the enum's defined members.
            model[typeof(System.Net.HttpStatusCode)].EnumPassthru = true;

            string tempFileName = string.Format("{0}.dll", dllName);
            // The relative file name is resolved against the current directory, which is why the
            // copy below reads from Environment.CurrentDirectory.
            model.Compile(dllName, tempFileName);

            foreach (var outputDirectory in outputDirectories)
            {
                // Missing directories are logged and skipped, never created; existing files are
                // overwritten by the copy.
                if (!Directory.Exists(outputDirectory))
                {
                    Log(string.Format(@"Skipping output path {0} because it doesn't exist", outputDirectory));
                    continue;
                }

                string path = Path.Combine(outputDirectory, tempFileName);
                File.Copy(Path.Combine(Environment.CurrentDirectory, tempFileName), path, true);

                Log(string.Format("Wrote generated serializers to {0}", path));
            }
        }

        public static RuntimeTypeModel Generate(Assembly[] assemblies)
        {
            var types = new List<Type>();
            foreach (var assembly in assemblies)
            {
                // Only exported types are scanned. Open generic definitions are left out here;
                // closed forms can still enter through ProtobufGenericType attributes.
                types.AddRange(assembly.GetExportedTypes().Where(t => t.GetCustomAttributes(false).Any(att => att is ProtoContractAttribute) && !t.IsGenericTypeDefinition));
            }
            return Generate(types.ToArray());
        }

        private static void AddPropertiesToModel(MetaType metaType, Type t, int offset)
        {
            // DeclaredOnly limits the scan to properties the type declares itself, so base
            // properties are read only when their own level is processed. Properties without
            // [ProtoMember] are ignored.
            foreach (var prop in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (prop.DeclaringType == t)
                {
                    var pbAttribute = prop.GetCustomAttributes(false).FirstOrDefault(att => att is ProtoMemberAttribute) as ProtoMemberAttribute;
                    // protobuf-net has no schema for object values (APIResponse.Payload), and a compiled
                    // model must build every member, so such a member stays off the wire.
                    if (pbAttribute != null && prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericArguments().Contains(typeof(object)))
                        pbAttribute = null;
                    if (pbAttribute != null)
                    {
                        try
                        {
                            metaType.AddField(pbAttribute.Tag + offset, prop.Name);
                            Log(string.Format("\t\tAdded field {0} with tag {1} to {2}", prop.Name, pbAttribute.Tag + offset, t));
                        }
                        catch (Exception e)
                        {
                            Log(string.Format("\t\tFailed to add field {0} with tag {1} to {2}   {3}", prop.Name, pbAttribute.Tag + offset, t, e.Message));
                            // The rethrow aborts the whole generation, so one bad field stops
                            // compilation.
                            throw;
                        }
                    }
                }
            }
        }

        private static void AddTypeToModel(RuntimeTypeModel model, HashSet<Type> processedTypes, Type type)
        {
            
            // HashSet.Add returns false for a type already seen, which both removes duplicates and
            // ends cycles between included subtypes and their bases.
            if (!processedTypes.Add(type))
                return;
            
            MetaType metaType = null;
            try
            {
                Type surrogateType = GetSurrogateType(type);
                if (surrogateType != null)
                {
                    // Passing false turns off default member discovery, so only the fields added
                    // explicitly below become part of the contract.
                    metaType = model.Add(type, false);
                    metaType.SetSurrogate(surrogateType);
                    // A surrogate type gets no fields, base walk or subtypes of its own.
                    return;
                }
                metaType = model.Add(type, false);
            }
            catch (Exception e)
            {
                Log(string.Format("Unable to add type {0} reason:{1}", type, e.Message));
                throw;
            }
            
            var superTypes = new List<Type>();
            var t = type.BaseType;
            // Reads base members by hand instead of through a subtype chain. Non-contract bases in
            // between add nothing and take no tag block. A type that its base joins with [ProtoInclude]
            // is written inside the base's message, which carries the base fields already, so none
            // are read in again.
            while (t != null && t != typeof(object))
            {
                if (t.GetCustomAttributes(false).Any(att => att is ProtoContractAttribute))
                {
                    if (t.GetCustomAttributes(false).OfType<ProtoIncludeAttribute>().Any(include => include.KnownType == type))
                        break;
                    superTypes.Add(t);
                }

                t = t.BaseType;
            }
            
            int offset = 0;
            // Walks from the root-most base down. With superTypes [B, A] (nearest first), A is
            // read at offset 0, B at 100, and the type itself at 200.
            for (int i = superTypes.Count - 1; i >= 0; i--, offset += MaxPropertiesPerDto)
            {
                var superType = superTypes[i];
                Log(string.Format("\tAdding derived fields from {0}", superType));
                AddPropertiesToModel(metaType, superType, offset);
            }
            
            Log(string.Format("\tAdding instance fields from {0}", type));
            AddPropertiesToModel(metaType, type, offset);

            foreach (var include in type.GetCustomAttributes(false).Where(att => att is ProtoIncludeAttribute).Cast<ProtoIncludeAttribute>())
            {
                // Registering the subtype first guarantees its MetaType exists before AddSubType
                // refers to it. The subtype tag is used as declared, without any offset.
                AddTypeToModel(model, processedTypes, include.KnownType);
                metaType.AddSubType(include.Tag, include.KnownType);
            }

            foreach (var generic in type.GetCustomAttributes(false).Where(att => att is ProtobufGenericTypeAttribute).Cast<ProtobufGenericTypeAttribute>())
            {
                if (generic.GenericBaseType.IsGenericTypeDefinition)
                {
                    // The open generic is closed with this type as its single argument, so an
                    // attribute naming G<> on X registers G<X>.
                    var reified = generic.GenericBaseType.MakeGenericType(new Type[] { type });
                    Log(string.Format("\tAdding reified generic {0} to model", reified));
                    AddTypeToModel(model, processedTypes, reified);
                }
                else
                {
                    try
                    {
                        AddTypeToModel(model, processedTypes, generic.GenericBaseType);
                    }
                    catch (Exception)
                    {
                        Log(string.Format("\tFailed to add reified genric {0} to model", generic.GenericBaseType));
                        throw;                        
                    }
                }
            }
       }
        
        private static RuntimeTypeModel Generate(Type[] types)
        {
            var processedTypes = new HashSet<Type>();
            var model = TypeModel.Create();

            foreach (var t in types)
            {
                Log(string.Format("Adding {0}...", t));
                if (t.IsEnum)
                {
                    // Enums are added with default behaviour and are not recorded in
                    // processedTypes.
                    model.Add(t, true);
                    Log("Added enum " + t);
                }
                else
                {
                    AddTypeToModel(model, processedTypes, t);
                }
                Log(string.Format("Added {0}", t));
            }

            return model;
        }
        
        private static Type GetSurrogateType(Type t)
        {
            // The attribute is matched by class name and read through reflection, so any attribute
            // with that name and a SurrogateType property counts.
            var attribute = t.GetCustomAttributes(false).FirstOrDefault(att => att.GetType().Name == "ProtobufSurrogateAttribute") as Attribute;
            return attribute == null ? null : attribute.GetType().GetProperty("SurrogateType").GetValue(attribute, null) as Type;
        }
    }
}
