/*
 * Defines a marker attribute with no behaviour of its own; the generated Refit client classes
 * carry it, and its targets cover classes, members, interfaces and delegates.
 */
#pragma warning disable
namespace ObneRix.BusinessRefitInternalGenerated;

/// <summary>
/// Kept out of coverage reports and hidden from editor completion.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage, global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
[global::System.AttributeUsage(
    global::System.AttributeTargets.Class
        | global::System.AttributeTargets.Struct
        | global::System.AttributeTargets.Enum
        | global::System.AttributeTargets.Constructor
        | global::System.AttributeTargets.Method
        | global::System.AttributeTargets.Property
        | global::System.AttributeTargets.Field
        | global::System.AttributeTargets.Event
        | global::System.AttributeTargets.Interface
        | global::System.AttributeTargets.Delegate
)]
sealed class PreserveAttribute : global::System.Attribute
{
    /// <summary>
    /// Set by named argument, as in Preserve(AllMembers = true); the shown usages set neither
    /// field, so both stay false.
    /// </summary>
    public bool AllMembers;
    public bool Conditional;
}
