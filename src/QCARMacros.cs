/// <summary>
/// Holds the platform library name QCARWrapper as a compile-time string constant.
/// </summary>
internal struct QCARMacros
{
    public const string PLATFORM_DLL = "QCARWrapper";
}
