using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

// The engine stand-in and the game keep their state in statics, as in one run of the player;
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body in a fresh load of the game, the stand-ins, the player and these tests, as a
/// new start of the player would be: no static state carries over from another test.
/// </summary>
public static class Isolated
{
    static readonly string[] Fresh = { "Game", "Stubs", "Player", "Tests" };

    /// <summary>
    /// The body is a lambda or method without captured variables; settings are passed as
    /// environment variables for the run ("NAME=value").
    /// </summary>
    public static void Run(Action body, params string[] settings)
    {
        var context = new Context();
        foreach (string setting in settings)
            Environment.SetEnvironmentVariable(setting.Split('=')[0], setting.Substring(setting.IndexOf('=') + 1));
        try
        {
            Assembly tests = context.LoadFromAssemblyName(typeof(Isolated).Assembly.GetName());
            Type type = tests.GetType(body.Method.DeclaringType.FullName, true);
            MethodInfo method = type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object target = method.IsStatic ? null : Activator.CreateInstance(type, true);
            method.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            foreach (string setting in settings)
                Environment.SetEnvironmentVariable(setting.Split('=')[0], null);
            context.Unload();
        }
    }

    class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(Fresh, name.Name) < 0) return null;
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }
}
