// Stand-in for AutoCAD's managed runtime (Autodesk.AutoCAD.Runtime): only the members the plug-in calls.
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Marks a method as a command; the host runs it when its name is typed.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class CommandMethodAttribute : System.Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; }
    }

    /// <summary>The error the host raises for a failed operation on a drawing object.</summary>
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }
}
