// Stand-in for the StrangeIoC injector: [Inject]/[PostConstruct] and the injection binder (not the library).
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Takes no name here, unlike StrangeIoC's [Inject], which can also name the binding to use, as in
/// [Inject(SomeName)].
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute
{
}

namespace strange.extensions.injector.impl
{
    public class InjectionBinding
    {
        internal Type value;
        internal bool singleton;
        internal object instance;
        internal readonly InjectionBinder binder;
        readonly Type key;

        internal InjectionBinding(InjectionBinder binder, Type key)
        {
            this.binder = binder;
            this.key = key;
            value = key;
        }

        public InjectionBinding To<T>()
        {
            value = typeof(T);
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            singleton = true;
            return this;
        }

        // Makes the binding visible to every context, not only the one that made it.
        public InjectionBinding CrossContext()
        {
            InjectionBinder.crossContext[key] = this;
            return this;
        }
    }

    public class InjectionBinder
    {
        internal static Dictionary<Type, InjectionBinding> crossContext = new Dictionary<Type, InjectionBinding>();
        readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();

        public InjectionBinding Bind<T>()
        {
            if (bindings.ContainsKey(typeof(T)))
            {
                throw new InvalidOperationException("Injection: " + typeof(T) + " is already bound; use ReBind");
            }
            return bindings[typeof(T)] = new InjectionBinding(this, typeof(T));
        }

        public InjectionBinding ReBind<T>()
        {
            bindings.Remove(typeof(T));
            return Bind<T>();
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        object GetInstance(Type type)
        {
            InjectionBinding binding;
            if (!bindings.TryGetValue(type, out binding) && !crossContext.TryGetValue(type, out binding))
            {
                // StrangeIoC throws its own InjectionException for a missing binding, not
                // InvalidOperationException as here.
                throw new InvalidOperationException("Injection: no binding for " + type);
            }
            if (binding.instance != null)
            {
                return binding.instance;
            }
            // Needs a parameterless constructor here, while StrangeIoC can also inject constructor
            // arguments.
            object made = Activator.CreateInstance(binding.value);
            if (binding.singleton)
            {
                binding.instance = made;
            }
            binding.binder.Inject(made);
            return made;
        }

        // Fills the [Inject] properties of an instance, then calls its [PostConstruct] methods.
        public void Inject(object target)
        {
            BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (PropertyInfo p in target.GetType().GetProperties(all))
            {
                if (p.IsDefined(typeof(InjectAttribute), true))
                {
                    p.SetValue(target, GetInstance(p.PropertyType));
                }
            }
            foreach (MethodInfo m in target.GetType().GetMethods(all))
            {
                if (m.IsDefined(typeof(PostConstructAttribute), true))
                {
                    m.Invoke(target, null);
                }
            }
        }
    }
}
