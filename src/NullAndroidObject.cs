public class NullAndroidObject {
	public void CallStatic(string str, params object[] args) {
	}

	public void Call(string str, params object[] args) {
	}
}
