using System;

namespace ResourceGrid.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked element could be <c>null</c> sometimes, so
    /// the check for <c>null</c> is necessary before its usage.
    /// </summary>
    /// <example><code>
    /// [CanBeNull] public Object Test () { return null; }
    ///  public void UseTest () {
    ///    var p = Test();
    ///    var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
    ///  }
    /// </code></example>
    [AttributeUsage ( AttributeTargets.Method | AttributeTargets.Property
           | AttributeTargets.Field | AttributeTargets.Event
           | AttributeTargets.Parameter | AttributeTargets.Delegate )]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the value of the marked element could never be <c>null</c>.
    /// </summary>
    /// <example><code>
    /// [NotNull] public Object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage ( AttributeTargets.Method | AttributeTargets.Property
           | AttributeTargets.Field | AttributeTargets.Event
           | AttributeTargets.Parameter | AttributeTargets.Delegate )]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the items of the marked collection could never be <c>null</c>.
    /// </summary>
    [AttributeUsage ( AttributeTargets.Method | AttributeTargets.Property
           | AttributeTargets.Field
           | AttributeTargets.Parameter | AttributeTargets.Delegate )]
    public sealed class ItemNotNullAttribute : Attribute
    {
    }
}
