/// <summary>
/// A downloaded issue that Timeline can open.
/// </summary>
public interface IDownloadIssue
{
    void Read();
}
