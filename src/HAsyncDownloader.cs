/// <summary>
/// Background downloader. ResManager only keeps a field of this type and never creates one, so
/// it has no members.
/// </summary>
public class HAsyncDownloader
{
}
