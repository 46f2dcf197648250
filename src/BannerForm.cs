/// <summary>
/// Plain data holder for one banner's sort order, platform, type, image, link and end time.
/// </summary>
public class BannerForm {
	public int sortNo;
	public int flatform;
	public int type;
	public string imgUrl;
	public string linkUrl;
	public int end_dt;
}
