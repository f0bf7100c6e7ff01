/// <summary>
/// Three chapter kinds: prologue, chapter, epilogue.
/// </summary>
public enum ChapterType
{
	PROLOGUE,
	CHAPTER,
	EPILOGUE
}
