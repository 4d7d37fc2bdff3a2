/// <summary>
/// Interface for threads
/// </summary>
public interface IThreadRunnable
{
    /// <summary>
    /// Entry point (P-code) for thread methods 
    /// </summary>
    void Run();
}
