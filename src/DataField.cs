/*
 * Holds field definitions in a dictionary keyed by fieldInfoNo, alongside six settings stored as
 * SecInt values and exposed through int properties.
 */
using System.Collections.Generic;
using System.Linq;

public class DataField : IZenreroData {

	public Dictionary<int, DataFormField> list = new Dictionary<int, DataFormField>();

	private SecInt _dayCountLimit	= 0;
	private SecInt _joinCount		= 0;
	private SecInt _timeLimit		= 0;
	private SecInt _extendCnt		= 0;
	private SecInt _maxCount		= 0;
	private SecInt _cashMode		= 0;

	public DataField() { }

	public bool Add(DataFormField form) {
		// The first form for a number wins; a duplicate returns false and leaves the stored form
		// unchanged.
		if (list.ContainsKey(form.fieldInfoNo)) {
			return false;
		}

		list.Add(form.fieldInfoNo, form);

		return true;
	}

	public DataFormField Get(int fieldInfoNo)
	{
		if ( !list.ContainsKey(fieldInfoNo) )
		{
			return null;
		}

		return list[fieldInfoNo];
	}

	public void Format() {
		list = new Dictionary<int, DataFormField>();
	}

	public int dayCountLimit {
		get {
			return _dayCountLimit;
		}
		set {
			_dayCountLimit = value;
		}
	}

	public int joinCount {
		get {
			// The setter stores the count used, and the getter returns what remains of maxCount.
			// With maxCount 5 and joinCount set to 2, reading it gives 3.
			return maxCount - _joinCount;
		}
		set {
			_joinCount = value;
		}
	}

	public int timeLimit {
		get {
			return _timeLimit;
		}
		set {
			_timeLimit = value;
		}
	}

	public int extendCnt {
		get {
			return _extendCnt;
		}
		set {
			_extendCnt = value;
		}
	}

	public List<DataFormField> GetFields(int worldNo) {
		return list.Values.Where(f => f.worldNo == worldNo).ToList();
	}

	public int maxCount {
		get {
			return _maxCount;
		}
		set {
			_maxCount = value;
		}
	}

	public int cashMode {
		get {
			return _cashMode;
		}
		set {
			_cashMode = value;
		}
	}

}
