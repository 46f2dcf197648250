/// <summary>
/// A table reader that DBReaderManager runs: Read takes its table out of the loaded data bundle.
/// </summary>
public interface IDBReader {
	bool Read(ABManager.AssetLoader loader);
}
