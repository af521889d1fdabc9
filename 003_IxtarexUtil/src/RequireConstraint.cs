namespace Ixtarex.Util
{
    /// <summary>
    /// Structure for Struct constraint:
    /// Have to be a structure (value type), cannot be class.
    /// For example: int.
    /// </summary>
    public class RequireStruct<T> where T: struct {}

    /// <summary>
    /// Structure for Class constraint:
    /// Have to be a class (reference type), cannot be struct.
    /// For example: string.
    /// </summary>
    public class RequireClass<T> where T: class {}
    
}
