// Stand-in for AsyncImageLoader.Avalonia (not served for Avalonia 11 here): only the members ObneRix uses.
using System.Collections.Concurrent;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace AsyncImageLoader;

/// <summary>
/// <c>ImageLoader.Source="url"</c> on an Image: loads the bitmap off the UI thread from an http(s)
/// URL, an avares:// URI, a file:// URI or a local path, then sets Image.Source. A missing or
/// unreachable image leaves the Image empty. Loaded bitmaps are kept in memory by URL.
/// </summary>
public static class ImageLoader
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };
    private static readonly ConcurrentDictionary<string, Task<Bitmap?>> Cache = new();

    public static readonly AttachedProperty<string?> SourceProperty =
        AvaloniaProperty.RegisterAttached<Image, string?>("Source", typeof(ImageLoader));

    static ImageLoader()
    {
        SourceProperty.Changed.AddClassHandler<Image>((image, e) => OnSourceChanged(image, e.NewValue as string));
    }

    public static string? GetSource(Image element) => element.GetValue(SourceProperty);

    public static void SetSource(Image element, string? value) => element.SetValue(SourceProperty, value);

    private static async void OnSourceChanged(Image image, string? url)
    {
        image.Source = null;
        if (string.IsNullOrWhiteSpace(url))
            return;

        Bitmap? bitmap;
        try
        {
            // Resumes on the UI thread (the handler runs there, so its context is captured).
            bitmap = await LoadCachedAsync(url);
        }
        catch (Exception)
        {
            return; // never let a failed load escape into the UI
        }

        // The Source may have changed while this one loaded (recycled list items).
        if (bitmap is not null && GetSource(image) == url)
            image.Source = bitmap;
    }

    private static async Task<Bitmap?> LoadCachedAsync(string url)
    {
        var task = Cache.GetOrAdd(url, u => Task.Run(() => LoadAsync(u)));
        var bitmap = await task.ConfigureAwait(false);
        if (bitmap is null)
            Cache.TryRemove(new KeyValuePair<string, Task<Bitmap?>>(url, task)); // retry next time
        return bitmap;
    }

    private static async Task<Bitmap?> LoadAsync(string url)
    {
        try
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                if (uri.Scheme is "http" or "https")
                {
                    var bytes = await Http.GetByteArrayAsync(uri).ConfigureAwait(false);
                    return new Bitmap(new MemoryStream(bytes));
                }
                if (uri.Scheme == "avares")
                {
                    await using var asset = AssetLoader.Open(uri);
                    return new Bitmap(asset);
                }
                if (uri.IsFile)
                    return File.Exists(uri.LocalPath) ? new Bitmap(uri.LocalPath) : null;
                return null;
            }
            return File.Exists(url) ? new Bitmap(url) : null;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
