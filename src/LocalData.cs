/*
 * Holds the player's locally stored profile and team orders, which StorageClass writes to local
 * storage. Team orders sit in a fixed array indexed by order number minus one, and mainOrderNumber
 * picks the order that getMainTeamOrder returns.
 */
using UnityEngine;

public class LocalData{
	
	public int userId = 0;						//! A userId.
	public string userName = string.Empty;		//! A userName.
	public int status = 0;						//! A status
	public int userType = 0;					//! A userType
	public int clearedStage = 0;				//! A clearedStage
	public int orderMax = 2;					//! A orderMax
	public int mainOrderNumber = 1;				//! A mainOrderNumber
	public int megaphone = 0;					//! A megaphone
	public int noAd = 0;						//! A noAd
	
	//モバイルアプリDBから追加
	public string profileImg = string.Empty;	//! A profileImg
	/// <summary>
	/// Sized by GameInfo.MAX_ORDER_NUMBER; initTeamOrder puts a new TeamOrder with orderNumber i+1
	/// in each slot.
	/// </summary>
	public TeamOrder[] teamOrders = new TeamOrder[GameInfo.MAX_ORDER_NUMBER];

	/// <summary>
	/// Starts at 1, the same value as TUTORIAL_START.
	/// </summary>
	public int	tutorialState = 1;				//！チュートリアルの進行状態

	private const int TUTORIAL_START = 1;
	private const int TUTORIAL_USER_INPUT = 2;
	private const int TUTORIAL_DRAFT = 3;
	private const int TUTORIAL_TEAM_MEMBER = 4;
	private const int TUTORIAL_PRE_BATTING = 5;
	private const int TUTORIAL_BATTING = 6;
	private const int TUTORIAL_LAST = 7;
	private const int TUTORIAL_COMPLETE = 8;


	/**
	 * コンストラクタ
	 */
	public LocalData(){
	
	}

	/**
	 * init
	 */
	public void init(){
		this.userId = 0;
		this.userName = string.Empty;
		this.status = 0;
		this.userType = 0;
		// Resets the team orders as well, but leaves clearedStage, megaphone and noAd unchanged.
		this.initTeamOrder();
	}

	/**
	 * initTeamOrder
	 */
	public void initTeamOrder(){

		// After a reset only orders 1 and 2 can be fetched, and order 1 is the main one.
		this.orderMax = 2;
		this.mainOrderNumber = 1;

		for(int i=0; i < GameInfo.MAX_ORDER_NUMBER; i++){
			this.teamOrders[i] = new TeamOrder();
			this.teamOrders[i].init();
			//編成番号
			this.teamOrders[i].orderNumber = i+1;
		}
	}

	/**
	 * getMainTeamOrder
	 */
	public TeamOrder getMainTeamOrder(){
		return this.getTeamOrder(this.mainOrderNumber);
	}

	/**
	 * getTeamOrder
	 */
	public TeamOrder getTeamOrder(int orderNum){

		// Order numbers are 1-based and limited by orderMax rather than by the array size; with
		// orderMax 2, 3 returns null and 1 maps to index 0.
		if(orderNum < 1 || this.orderMax < orderNum){
			return null;
		}
		this.teamOrders[orderNum-1].orderNumber = orderNum;
		return this.teamOrders[orderNum-1];
	}

	/**
	 * setMainTeamOrder
	 */
	public void setMainTeamOrder(int orderNum, int playerId1, int playerId2, int playerId3, int playerId4, int status){
		//メイン編成ナンバーを更新
		this.mainOrderNumber = orderNum;
		//チーム編成を更新
		this.setTeamOrder(orderNum, playerId1, playerId2, playerId3, playerId4, status);
	}

	/**
	 * setTeamOrder
	 */
	public void setTeamOrder(int orderNum, int playerId1, int playerId2, int playerId3, int playerId4, int status){

		// Index is the 1-based order number minus one; unlike getTeamOrder, orderMax is not
		// checked here.
		int orderNumIndex = orderNum-1;
		this.teamOrders[orderNumIndex].orderNumber = orderNum;
		this.teamOrders[orderNumIndex].playerIds[0] = playerId1;
		this.teamOrders[orderNumIndex].playerIds[1] = playerId2;
		this.teamOrders[orderNumIndex].playerIds[2] = playerId3;
		this.teamOrders[orderNumIndex].playerIds[3] = playerId4;
		this.teamOrders[orderNumIndex].status = status;

	}

	/**
	 * setTeamOrder
	 */
	public void setTeamOrder(TeamOrder newOrder){

		// The slot comes from newOrder's own orderNumber, and the TeamOrder already there is
		// updated through set.
		int orderNumIndex = newOrder.orderNumber-1;
		
		this.teamOrders[orderNumIndex].set(newOrder);

	}

}
