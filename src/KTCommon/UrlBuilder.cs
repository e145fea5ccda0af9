namespace KTCommon;

/// <summary>
/// Builds the address of a resource on the store server saved in Settings.
/// </summary>
public class UrlBuilder
{
    private readonly string[] parts;
    public UrlBuilder(string[] parts) {
        this.parts = parts;
    }
    public override string ToString() {
        return "http://" + Settings.Server + ":" + Settings.Port + "/" + string.Join("/", parts);
    }
}
