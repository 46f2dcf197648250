/// <summary>
/// One mailbox message as the message list reply gives it (Message.msgList).
/// </summary>
public class MessageForm
{
	public int messageNo;
	public int sendUserNo;
	public string nick;
	public string thumbnail;
	public string msg;
	public int itemInfoNo;
	public int itemCnt;
	public int heroInfoNo;
	public bool isNew;
}
