/// <summary>
/// Handler signature for a page change: the sender and the new page index.
/// </summary>
public delegate void PageChangeHandler(object send, int nPageIndex);
