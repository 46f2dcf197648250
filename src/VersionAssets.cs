public class VersionAssets
{
    //Asset 전용 버전 
    public static int version1 = 302;          
    public static string buildTime = "140806 14-54";

}
