/// <summary>
/// A friend on the social network, as SocialFriendHelper keeps them by id: the network's id and
/// the name it gives.
/// </summary>
public class SocialFriend
{
	public string id;

	public string name;

	public SocialFriend(string id, string name)
	{
		this.id = id;
		this.name = name;
	}
}
