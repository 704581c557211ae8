// Stand-in for Spring.NET's object context (Spring.Context / Spring.Objects.Factory), which is not served.
// It reads objects.xml next to the executable: <objects><object id="..." type="Full.Name, Assembly"/></objects>.
// Objects are singletons created on first request; constructor parameters are filled by type from the other
// objects (one candidate per type), else by parameter name = object id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Spring.Objects.Factory;

namespace Spring.Context
{
    public interface IApplicationContext
    {
        object GetObject(string name);
        T GetObject<T>();
        T GetObject<T>(string name);
    }
}

namespace Spring.Objects.Factory
{
    public class NoSuchObjectDefinitionException : Exception
    {
        public NoSuchObjectDefinitionException(string message) : base(message)
        {
        }
    }

    public class ObjectCreationException : Exception
    {
        public ObjectCreationException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}

namespace Spring.Context.Support
{
    public static class ContextRegistry
    {
        private static readonly object sync = new object();
        private static IApplicationContext context;

        public static IApplicationContext GetContext()
        {
            lock (sync)
            {
                return context ?? (context = new XmlApplicationContext(
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "objects.xml")));
            }
        }
    }

    public class XmlApplicationContext : IApplicationContext
    {
        private readonly Dictionary<string, string> typeNames = new Dictionary<string, string>();
        private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>();
        private readonly HashSet<string> inCreation = new HashSet<string>();

        /// <summary>
        /// Objects are only recorded here and built on first request, unlike Spring.NET, whose
        /// application context creates its singletons at startup unless they are marked lazy-init.
        /// </summary>
        public XmlApplicationContext(string fileName)
        {
            foreach (var element in XDocument.Load(fileName).Descendants().Where(e => e.Name.LocalName == "object"))
            {
                // Only id and type are read: constructor-arg, property and singleton settings are
                // ignored, unlike Spring.NET, which applies them. So every object here is a
                // singleton built through its largest public constructor.
                typeNames[(string)element.Attribute("id")] = (string)element.Attribute("type");
            }
        }

        public object GetObject(string name)
        {
            lock (singletons)
            {
                if (singletons.TryGetValue(name, out var existing))
                {
                    return existing;
                }
                if (!inCreation.Add(name))
                {
                    throw new ObjectCreationException("Circular reference while creating object '" + name + "'");
                }
                try
                {
                    var instance = Create(name, TypeOf(name));
                    singletons[name] = instance;
                    return instance;
                }
                finally
                {
                    inCreation.Remove(name);
                }
            }
        }

        public T GetObject<T>()
        {
            var candidates = typeNames.Keys.Where(id => typeof(T).IsAssignableFrom(TypeOf(id))).ToList();
            if (candidates.Count != 1)
            {
                throw new NoSuchObjectDefinitionException(candidates.Count == 0
                    ? "No object of type " + typeof(T).FullName + " is defined"
                    : "More than one object of type " + typeof(T).FullName + " is defined: " + string.Join(", ", candidates));
            }
            return (T)GetObject(candidates[0]);
        }

        public T GetObject<T>(string name)
        {
            var instance = GetObject(name);
            if (!(instance is T typed))
            {
                throw new ObjectCreationException("Object '" + name + "' is not of type " + typeof(T).FullName);
            }
            return typed;
        }

        private Type TypeOf(string name)
        {
            if (types.TryGetValue(name, out var type))
            {
                return type;
            }
            if (!typeNames.TryGetValue(name, out var typeName))
            {
                throw new NoSuchObjectDefinitionException("No object named '" + name + "' is defined");
            }
            type = Type.GetType(typeName, false);
            if (type == null)
            {
                throw new NoSuchObjectDefinitionException("Type '" + typeName + "' of object '" + name + "' cannot be loaded");
            }
            types[name] = type;
            return type;
        }

        private object Create(string name, Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new ObjectCreationException("Type " + type.FullName + " of object '" + name + "' has no public constructor");
            }
            var arguments = constructor.GetParameters().Select(p => Resolve(name, p)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                throw new ObjectCreationException("Error creating object '" + name + "': " + ex.InnerException?.Message, ex.InnerException);
            }
        }

        private object Resolve(string owner, ParameterInfo parameter)
        {
            var candidates = typeNames.Keys.Where(id => id != owner && parameter.ParameterType.IsAssignableFrom(TypeOf(id))).ToList();
            if (candidates.Count != 1)
            {
                candidates = candidates.Where(id => string.Equals(id, parameter.Name, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            if (candidates.Count != 1)
            {
                throw new ObjectCreationException("Cannot fill parameter '" + parameter.Name + "' (" + parameter.ParameterType.FullName +
                    ") of object '" + owner + "'");
            }
            return GetObject(candidates[0]);
        }
    }
}
