using UnityEngine;
using LitJson;

public class StolenBase {
	public struct StolenRate {
		public int outCount;
		public int runnerState;
		public int[] happenRate;
		public int[] successRate;
	}

	public const int OUT_COUNT_LIMIT	= 3;
	public const int RUNNER_STATE_LIMIT	= 8;

	public const int TO_FIRST	= 0;
	public const int TO_SECOND	= 1;
	public const int TO_THIRD	= 2;
	public const int TO_HOME	= 3;
	public StolenRate[ , ] stolenRate;

	public StolenBase () {}

	public void setDBData (JsonData jsonData) {
		// input the data to stolenRate array from DB.
		if (stolenRate == null) {
			// Built on the first row so that rows can arrive in any order; cells no row fills keep
			// the "no data" marker.
			initStolenRate ();
		}

		int outCount	= (int)jsonData["out_count"];
		int runnerState	= (int)jsonData["runner_state"];

		// check invalid data.
		if ( outCount < 0 || OUT_COUNT_LIMIT <= outCount ||
			runnerState < 0 || RUNNER_STATE_LIMIT <= runnerState) {
			// Out-of-range rows are dropped silently rather than throwing on the array index.
			return;
		}

		// Storing the real out count here is what marks this cell as loaded.
		stolenRate[outCount, runnerState].outCount	= (int)jsonData["out_count"];
		stolenRate[outCount, runnerState].runnerState	= (int)jsonData["runner_state"];

		stolenRate[outCount, runnerState].happenRate[TO_FIRST] = (int)jsonData["1st_steal_rate"];
		stolenRate[outCount, runnerState].happenRate[TO_SECOND] = (int)jsonData["2nd_steal_rate"];
		stolenRate[outCount, runnerState].happenRate[TO_THIRD] = (int)jsonData["3rd_steal_rate"];
		stolenRate[outCount, runnerState].happenRate[TO_HOME] = (int)jsonData["home_steal_rate"];

		stolenRate[outCount, runnerState].successRate[TO_FIRST] = (int)jsonData["1st_success_rate"];
		stolenRate[outCount, runnerState].successRate[TO_SECOND] = (int)jsonData["2nd_success_rate"];
		stolenRate[outCount, runnerState].successRate[TO_THIRD] = (int)jsonData["3rd_success_rate"];
		stolenRate[outCount, runnerState].successRate[TO_HOME] = (int)jsonData["home_success_rate"];

	} // setDBData()

	/**
	 * @brief initialize the stolenRate.
	 */
	private void initStolenRate () {
		// Every cell starts with outCount set to OUT_COUNT_LIMIT, which isStolenBaseValid reads as
		// "no data"; a real row overwrites it with a value from 0 to 2.
		stolenRate = new StolenRate[OUT_COUNT_LIMIT, RUNNER_STATE_LIMIT];
		for (int outCount = 0; outCount < OUT_COUNT_LIMIT; outCount++) {
			for (int runnerState = 0; runnerState < RUNNER_STATE_LIMIT; runnerState++) {
				stolenRate[outCount, runnerState] = new StolenRate();
				stolenRate[outCount, runnerState].outCount	= OUT_COUNT_LIMIT;
				stolenRate[outCount, runnerState].runnerState = RUNNER_STATE_LIMIT;
				// Four slots per array, indexed by TO_FIRST..TO_HOME; setDBData writes all four.
				stolenRate[outCount, runnerState].happenRate = new int[4];
				stolenRate[outCount, runnerState].successRate = new int[4];
			}
		}
	} // initStolenRate()

	/**
	 * @brief Get the current runner State from the following arg.
	 * @param [in]	first	0:no runner, N:has runner
	 * @param [in]	second	0:no runner, N:has runner
	 * @param [in]	third	0:no runner, N:has runner
	 */
	public static int getRunnerState (int first, int second, int third) {

		// change to bit flags.
		int f = (first > 0) ? 1 : 0;
		int s = (second > 0) ? 2 : 0;
		int t = (third > 0) ? 4 : 0;

		// Bits are first=1, second=2, third=4, so the result is 0..7, for example runners on first
		// and third give 1+4=5, which fits RUNNER_STATE_LIMIT of 8.
		return f + s + t;
	}

	public bool isStolenBaseValid (int outCount, int runnerState) {
		// out of range, return false.
		if ( outCount < 0 || OUT_COUNT_LIMIT <= outCount ||
			runnerState < 0 || RUNNER_STATE_LIMIT <= runnerState) {
			return false;
		}

		if (stolenRate == null) {
			return false;
		}

		// Only the sentinel set by initStolenRate means the cell is empty, since a loaded cell
		// holds 0..2 here.
		if (stolenRate[outCount, runnerState].outCount == OUT_COUNT_LIMIT) {
			// has no data.
			return false;
		}

		return true;
	}
}
