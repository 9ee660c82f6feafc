/*
 * Declares sealed attribute classes that only hold data (a flag, a parameter name or a pair of
 * enum values), each set by a constructor and read through properties with private setters.
 * RequiredAttribute is the only one that overrides Equals. ClassUsageAttribute and
 * FlagsUsageAttribute share one constructor pattern built on UseKind and TargetKind, which each
 * contain only Default.
 */
using System;

namespace Support
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class RequiredAttribute : System.Attribute
    {
        /// <summary>
        /// The parameterless form chains to the bool constructor with true, so a bare [Required]
        /// yields Required == true.
        /// </summary>
        public RequiredAttribute() : this(true) { }
        public RequiredAttribute(bool required) { Required = required; }
        [FlagsUsage]
        public bool Required { get; private set; }

        /// <summary>
        /// Equal only when the other object is a RequiredAttribute with the same Required flag;
        /// null or any other type gives false. The hash code comes from the base Attribute
        /// implementation.
        /// </summary>
        public override bool Equals(object obj) { RequiredAttribute other = obj as RequiredAttribute; if (other != null) return other.Required == Required; return false; } public override int GetHashCode() { return base.GetHashCode(); }
    }

    /// <summary>
    /// Carries no data, so only whether a parameter has it can matter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class ParameterMarkerAttribute : System.Attribute
    {
        public ParameterMarkerAttribute(){}
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class StringFormatAttribute : System.Attribute
    {
        /// <summary>
        /// Stores the parameter name exactly as given; nothing checks that such a parameter exists.
        /// </summary>
        public StringFormatAttribute(string formatParameterName) { FormatParameterName = formatParameterName; }
        [FlagsUsage]
        public string FormatParameterName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class ParameterNameAttribute : System.Attribute
    {
        /// <summary>
        /// This form leaves ParameterName null, and it is applied this way to RaisePropertyChanged
        /// and OnPropertyChanged in NotifyPropertyChangedObject.
        /// </summary>
        public ParameterNameAttribute() { }
        public ParameterNameAttribute(string parameterName) { ParameterName = parameterName; }
        [FlagsUsage]
        public string ParameterName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class ClassUsageAttribute : System.Attribute
    {
        /// <summary>
        /// Each shorter constructor chains to the two-argument one and fills any omitted value with
        /// Default, so new ClassUsageAttribute(TargetKind.Default) also sets UseKindFlags to
        /// UseKind.Default.
        /// </summary>
        [FlagsUsage]
        public ClassUsageAttribute() : this(UseKind.Default, TargetKind.Default) { }
        [FlagsUsage]
        public ClassUsageAttribute(UseKind useKindFlags, TargetKind targetFlags) { UseKindFlags = useKindFlags; TargetFlags = targetFlags; }
        [FlagsUsage]
        public ClassUsageAttribute(UseKind useKindFlags) : this(useKindFlags, TargetKind.Default) { }
        [FlagsUsage]
        public ClassUsageAttribute(TargetKind targetFlags) : this(UseKind.Default, targetFlags) { }
        [FlagsUsage]
        public UseKind UseKindFlags { get; private set; }
        [FlagsUsage]
        public TargetKind TargetFlags { get; private set; }
    }

    /// <summary>
    /// Allowed on every target, and here applied even to its own constructors and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class FlagsUsageAttribute : System.Attribute
    {
        [FlagsUsage]
        public FlagsUsageAttribute() : this(UseKind.Default, TargetKind.Default) { }
        [FlagsUsage]
        public FlagsUsageAttribute(UseKind useKindFlags, TargetKind targetFlags) { UseKindFlags = useKindFlags; TargetFlags = targetFlags; }
        [FlagsUsage]
        public FlagsUsageAttribute(UseKind useKindFlags) : this(useKindFlags, TargetKind.Default) { }
        [FlagsUsage]
        public FlagsUsageAttribute(TargetKind targetFlags) : this(UseKind.Default, targetFlags) { }
        [FlagsUsage]
        public UseKind UseKindFlags { get; private set; }
        [FlagsUsage]
        public TargetKind TargetFlags { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class MethodFlagAttribute : System.Attribute
    {
        public MethodFlagAttribute() { }
    }

    /// <summary>
    /// AllowMultiple is not given, so it takes the AttributeUsage default of false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)] [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class ParameterFlagAttribute : System.Attribute
    {
        public ParameterFlagAttribute() { }
    }

    /// <summary>
    /// Default is the only member and has the value 0, the same value an unset UseKind field holds.
    /// </summary>
    public enum UseKind
    {
        Default,
    }

    public enum TargetKind
    {
        Default,
    }
}
