/*
 * How callers create the engine. Type.GetTypeFromProgID with Activator.CreateInstance starts the
 * registered COM server. Where the runtime has no COM activation (Mono throws
 * NotImplementedException) or the server is not registered, the managed class that carries the
 * engine's ProgId stands in: it is looked for in the loaded assemblies, then in the assemblies
 * beside the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SIMENGINELib
{
  public static class EngineActivator
  {
    public const string kstrProgId = "SIMENGINE.Application";

    public static Application CreateApplication()
    {
      Type typeEngine = null;
      try
      {
        typeEngine = Type.GetTypeFromProgID(kstrProgId);
      }
      catch (NotImplementedException)
      {
      }
      if (typeEngine == null)
        typeEngine = FindClassWithProgId(kstrProgId);
      if (typeEngine == null)
        throw new COMException(string.Format("The simulation engine '{0}' is not registered.", kstrProgId));
      return (Application)Activator.CreateInstance(typeEngine);
    }

    private static Type FindClassWithProgId(string strProgId)
    {
      Func<Assembly, Type> find = a =>
      {
        try
        {
          return a.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsImport && typeof(Application).IsAssignableFrom(t) &&
            t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == strProgId));
        }
        catch (Exception)
        {
          return null;
        }
      };
      Type typeFound = AppDomain.CurrentDomain.GetAssemblies().Select(find).FirstOrDefault(t => t != null);
      foreach (string strDll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
      {
        if (typeFound != null)
          break;
        try
        {
          typeFound = find(Assembly.LoadFrom(strDll));
        }
        catch (Exception)
        {
        }
      }
      return typeFound;
    }
  }
}
