/// <summary>A button that DownloadIssuePanel turns off while resuming is not possible.</summary>
public class UIButtonDisabler : UIButton {
}
