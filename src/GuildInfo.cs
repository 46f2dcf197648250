/*
 * Holds one guild's summary and detail data. An instance comes from one of three constructors:
 * random demo values, empty defaults, or a JSON summary with number, name, member counts, level,
 * rank and exp. Update then overwrites details from a fuller JSON object, including master and
 * sub-master, buff point and the five buff levels, and reads optional keys only when present.
 * Numeric values sit in SecInt fields reached through int properties. The nested GuildBuff keeps
 * five buff slots indexed 0 to 4.
 */
using System;
using System.Collections.Generic;
using LitJson;

using UnityEngine;

public class GuildInfo
{
	private SecInt _mNo;
	public string mName;
	public string mMark;
	private long _mMasterNo;
	public string mMasterName;
	private long _mSubMasterNo;
	public string mSubMasterName;
	private SecInt _mExp;
	private SecInt _mPoint;
	private SecInt _mLevel;
	private SecInt _mRank;
	public int mMaxMemberCount;
	public int mMemberCount;
	public int mRegDate;
	public string mMessage = string.Empty;

    /// <summary>
    /// Constructors start this at -1, and Update changes it only when the status key exists.
    /// </summary>
    public SecInt _status;		// [ 10 : wait ] [ 1 : approve ]
    public int awaitCount;

    public int giftSendRemainSec;

    // 길드 버프, 자원 구조체
    public class GuildBuff
    {
        private SecInt _point;
        /// <summary>
        /// Fixed-size array of SecInt that is read and written as int; an index outside 0 to size-1
        /// throws IndexOutOfRangeException.
        /// </summary>
        public class SecIntArray
        {
            private SecInt[] arr;
            public SecIntArray(int i)
            {
                arr = new SecInt[i];
            }
            public int this[int i]
            {
                get { return arr[i]; }
                set { arr[i] = value; }
            }
        }
        public SecIntArray bufLevel = new SecIntArray(5);
        public SecIntArray bufMaxLevel = new SecIntArray(5);
        public SecIntArray bufExp = new SecIntArray(5);

        public int point
        {
            get { return _point; }
            set { _point = value; }
        }

        /// <summary>
        /// Zeroes the level, maximum and exp of all five slots.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < 5; i++)
            {
                bufLevel[i] = 0;
                bufMaxLevel[i] = 0;
                bufExp[i] = 0;
            }
        }
        public bool IsMaxLevel(int type)
        {
            // The slot index is 0-based. After Init both values are 0, so every slot reports max
            // level until real levels are loaded.
            return bufLevel[type] == bufMaxLevel[type];
        }
    }

    public GuildBuff mBuff = new GuildBuff();
	
	private SecInt _mGp;

	// 시현 더미.
	public GuildInfo(int no)
	{
		No = no;
		mName = ("Guild_" + No.ToString());
		// Unity's int Random.Range excludes its upper bound, so this demo gives a maximum of 11 to
		// 50 members, 2 to 10 members, level 1 to 99, rank 1 to 29 and exp 1 to 9999.
		mMaxMemberCount = UnityEngine.Random.Range(10, 50) + 1;
		mMemberCount = UnityEngine.Random.Range(1, 10) + 1;
		Level = UnityEngine.Random.Range(1, 100);
		Rank = UnityEngine.Random.Range(1, 30);
		Exp = UnityEngine.Random.Range(1, 10000);
        giftSendRemainSec = 0;
        Gp = 0;
	}

	public GuildInfo()
	{
		No = 0;
		mName = string.Empty;
		mMaxMemberCount = 0;
		mMemberCount = 0;
		Level = 1;
		Rank = 1;
		Exp = 0;
		MasterNo = 0;
		mMasterName = string.Empty;
		SubMasterNo = 0;
		mSubMasterName = string.Empty;
		_status = -1;
        giftSendRemainSec = 0;
        Gp = 0;
	}
	
	/// <summary>
	/// Fills only the summary keys; master and sub-master fields and buff slots keep their defaults
	/// until Update runs.
	/// </summary>
	public GuildInfo(JsonData data)
	{
		No = (int)data["guild_no"];
		mName = (string)data["name"];
		mMaxMemberCount = (int)data["max_member_cnt"];
		mMemberCount = (int)data["member_cnt"];
		Level = (int)data["level"];
		Rank = (int)data["rank"];
		Exp = (int)data["exp"];
		_status = -1;
        giftSendRemainSec = 0;
	}

	/// <summary>
	/// Keys read without a Contains check must be present with int or string values. The optional
	/// keys (rank, buff exps, status, awaiterCnt, last_send_dt) leave the current value unchanged
	/// when absent.
	/// </summary>
	public void Update(JsonData data)
	{
		mMaxMemberCount = (int)data["max_member_cnt"];
		mMemberCount = (int)data["member_cnt"];
		Level = (int)data["level"];
        if(((System.Collections.IDictionary)data).Contains("rank"))
		    Rank = (int)data["rank"];
		Exp = (int)data["exp"];
		mRegDate = (int)data["reg_dt"];
		// User numbers arrive as int and widen to long here.
		MasterNo = (int)data["master_user_no"];
		mMasterName = (string)data["master_nick_name"];
		SubMasterNo = (int)data["sub_master_user_no"];
		mSubMasterName = (string)data["sub_master_nick_name"];
		
		mBuff.point = (int)data["buff_point"];
		mBuff.bufLevel[0] = (int)data["buff_1_level"];
		mBuff.bufLevel[1] = (int)data["buff_2_level"];
		mBuff.bufLevel[2] = (int)data["buff_3_level"];
		mBuff.bufLevel[3] = (int)data["buff_4_level"];
		mBuff.bufLevel[4] = (int)data["buff_5_level"];
		
		mBuff.bufMaxLevel[0] = (int)data["max_buff_1_level"];
		mBuff.bufMaxLevel[1] = (int)data["max_buff_2_level"];
		mBuff.bufMaxLevel[2] = (int)data["max_buff_3_level"];
		mBuff.bufMaxLevel[3] = (int)data["max_buff_4_level"];
		mBuff.bufMaxLevel[4] = (int)data["max_buff_5_level"];
        // Only buff_1_exp is checked; when it exists, all five exp keys are read.
        if (((System.Collections.IDictionary)data).Contains("buff_1_exp"))
		{
			mBuff.bufExp[0] = (int)data["buff_1_exp"];
			mBuff.bufExp[1] = (int)data["buff_2_exp"];
			mBuff.bufExp[2] = (int)data["buff_3_exp"];
			mBuff.bufExp[3] = (int)data["buff_4_exp"];
			mBuff.bufExp[4] = (int)data["buff_5_exp"];
		}
		if (((System.Collections.IDictionary)data).Contains("status"))
		{
			_status = ((int)data["status"]);	
		}
		if (((System.Collections.IDictionary)data).Contains("awaiterCnt"))
		{
			awaitCount = (int)data["awaiterCnt"];
		}
        if (((System.Collections.IDictionary)data).Contains("last_send_dt"))
        {
            giftSendRemainSec = (int)data["last_send_dt"];
        }
	}

	//길드 번호
	public int No
	{
		get { return _mNo;}
		// Each numeric property converts between int and SecInt, so callers work with plain int.
		set{ _mNo = (SecInt)value;}
	}
	//대표 길드원 번호
	public long MasterNo
	{
		get {return _mMasterNo;}
		set{_mMasterNo = value;}
	}
	//부대표 길드원 번호
	public long SubMasterNo
	{
		get {return _mSubMasterNo;}
		set{_mSubMasterNo = value;}
	}
	//경험치
	public int Exp
	{
        get { return _mExp; }
		set{_mExp = (SecInt)value;}
	}
	
	//포인트
	public int Point
	{
		get {return _mPoint;}
		set{_mPoint = (SecInt)value;}
	}
	//길드 레벨
	public int Level
	{
		get {return _mLevel;}
		set
        {
            _mLevel = (SecInt)value;            
        }
	}	
	//길드 랭킹
	public int Rank
	{
		get {return _mRank;}
		set{_mRank= (SecInt)value;}
	}

	//길드원 당겨오기/최대인원
	public string ToMemberCountString()
	{
		// For 7 members out of 30 this gives "7/30".
		return mMemberCount.ToString() + "/" + mMaxMemberCount.ToString();
	}
	//날짜 변환
	public string toRegDate()
	{
		return UIUtil.GetTimeString(mRegDate);
	}
    //길드가입 승인
    public int status
    {
        get { return _status; }
        set {_status = (SecInt)value;}
    }

	public int Gp
	{
        get { return _mGp; }
        set { _mGp = (SecInt)value; }
    }
}
