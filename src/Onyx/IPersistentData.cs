namespace Onyx
{
    /// <summary>
    /// Marks an object that the save system writes and reads in binary.
    /// </summary>
    public interface IPersistentData
    {
    }

    /// <summary>
    /// Marks an object that the save system also writes and reads as JSON.
    /// </summary>
    public interface IPersistentDataJson
    {
    }
}
