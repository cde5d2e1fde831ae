// Stands in for the NuGet package CommunityToolkit.Maui (not served): folder picker and file saver.
// No dialog can be shown here: the "picked" folder is the one the FOLDER_PICKER_PATH environment variable names;
// unset, the pickers answer as a cancelled dialog does.
namespace CommunityToolkit.Maui.Storage;

public record Folder(string Path, string Name);

public record FolderPickerResult(Folder? Folder, Exception? Exception)
{
	public bool IsSuccessful => Folder is not null && Exception is null;
}

public record FileSaverResult(string? FilePath, Exception? Exception)
{
	public bool IsSuccessful => FilePath is not null && Exception is null;
}

public interface IFolderPicker
{
	Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default);
}

public interface IFileSaver
{
	Task<FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default);
}

public sealed class FolderPicker : IFolderPicker
{
	public static IFolderPicker Default { get; } = new FolderPicker();

	public Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default)
	{
		cancellationToken.ThrowIfCancellationRequested();
		try
		{
			string path = PickedFolder.Get();
			return Task.FromResult(new FolderPickerResult(new Folder(path, new DirectoryInfo(path).Name), null));
		}
		catch (Exception ex)
		{
			return Task.FromResult(new FolderPickerResult(null, ex));
		}
	}
}

public sealed class FileSaver : IFileSaver
{
	public static IFileSaver Default { get; } = new FileSaver();

	/// <summary>Writes the stream, from its current position, to the picked folder under fileName.</summary>
	public async Task<FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default)
	{
		cancellationToken.ThrowIfCancellationRequested();
		try
		{
			string filePath = Path.Combine(PickedFolder.Get(), fileName);
			await using (var file = File.Create(filePath))
				await stream.CopyToAsync(file, cancellationToken);
			return new FileSaverResult(filePath, null);
		}
		catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
		{
			return new FileSaverResult(null, ex);
		}
	}
}

static class PickedFolder
{
	/// <summary>The folder FOLDER_PICKER_PATH names; throws as a cancelled or failed dialog.</summary>
	public static string Get()
	{
		string? path = Environment.GetEnvironmentVariable("FOLDER_PICKER_PATH");
		if (string.IsNullOrEmpty(path))
			throw new OperationCanceledException("No folder was picked (FOLDER_PICKER_PATH is not set).");
		path = Path.GetFullPath(path);
		if (!Directory.Exists(path))
			throw new DirectoryNotFoundException($"Picked folder does not exist: {path}");
		return path;
	}
}
