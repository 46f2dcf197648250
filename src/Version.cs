/// <summary>
/// Holds static build numbers that other code reads: three version parts, a bundle code, a build
/// time stamp and a resource version string. Also holds constant account, tracking and identifier
/// settings for external analytics and partner services.
/// </summary>
public class Version
{
    // Resource.cs 재배치 코드 관련
    public static int version1 = 2;
	public static int version2 = 0;
    public static int version3 = 6; 
    public static int bundleVerCode = 61;
    public static string buildTime = "140804 17-39";
    public static string resVersion = "v009";

    //Gooogle Analysis
    public const string GA_Acount = "account:analytics@mail.example";
    public const string GA_Password = "YOUR_GA_PASSWORD";
    public const string GA_TrackingID = "YOUR_GA_TRACKING_ID";
    //IAT (Pns krd)
    public const string IAT_Name = "神域傳說_Android";
    public const string IAT_Type = "Android";
    public const string IAT_Url = "http://www.publisher.example/";
    public const string IAT_ID = "YOUR_IAT_ID";

    //Tabjoy
    public const string TabjoyID = "YOUR_TAPJOY_APP_ID";
    public const string TabjoySecretKey = "YOUR_TAPJOY_SECRET_KEY";

}
