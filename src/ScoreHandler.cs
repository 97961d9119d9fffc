/*
 * Tracks the run's score, hit combos and coin count in static fields, and animates two pop-up
 * labels, one for the combo multiplier and one for the coin total. Static calls from gameplay
 * change the counters and start a label's animation. Update closes a combo after HIT_MIN_TIME
 * without a new hit, refreshes the label text and steps each label from SCALE_DOWN to FADE to
 * IDLE. Awake must run before those static calls, because it stores the label transforms and
 * renderers they use.
 */
using UnityEngine;

public class ScoreHandler : MonoBehaviour {
	
	/// <summary>
	/// Label animation states: SCALE_DOWN shrinks the label from the 1.5 end scale to the start
	/// scale, FADE keeps shrinking it to zero while lowering alpha, and IDLE does nothing.
	/// </summary>
	public static int SCALE_DOWN = 1;
	public static int FADE = 2;
	public static int IDLE = 3;
	
	public static float START_X_SCALE = 1.0f;
	public static float START_Y_SCALE = 1.0f;
	public static float END_X_SCALE = START_X_SCALE * 1.5f;
	public static float END_Y_SCALE = START_Y_SCALE * 1.5f;		
	
	/// <summary>
	/// Seconds without a new hit, counted in Update, after which the current combo is closed and
	/// recorded.
	/// </summary>
	public static float HIT_MIN_TIME = 1.5f;		
	
	public static float comboTimer;
	public static float coinsTimer;
	
	/// <summary>
	/// currentHitComboCount is the running multiplier, and lastHitComboCount is the value last
	/// written to the label, compared in Update so unchanged text is not rewritten.
	/// </summary>
	public static int currentHitComboCount;
	public static int lastHitComboCount;
	public static int kickedComboCount;
	public static float currentScore;
	public static float lastScore;
	public static int maxComboCount;
	public static int maxHitComboCount;
	public static int enemiesKickedCount;
	public static int starsPickedCount;
	public static int coinsCollectedCount;
	/// <summary>
	/// Coin count last shown, so Update redraws the label only when coinsCollectedCount changes.
	/// </summary>
	public static int lastCoinsCollectedCount;
	
	public TextMesh textCombo;
	public TextMesh textCoins;
	public MeshRenderer eCoinRenderer;
	
	private Transform eCoinTransform;
	
	/// <summary>
	/// Static so that the static methods can reach the labels; each Awake that has the fields
	/// assigned overwrites them.
	/// </summary>
	private static Transform textComboTransform;
	private static MeshRenderer textComboRenderer;
	private static Transform textCoinsTransform;
	private static MeshRenderer textCoinsRenderer;
	
	private static bool showComboStat;
	private static bool showCoinsStat;
	
	private static int textComboState = IDLE;
	private static int textCoinsState = IDLE;
		
	// Use this for initialization
	public virtual void Awake () {
		if(textCombo != null) {
			textComboTransform = textCombo.transform;
		}
		if(textCombo != null) {
			textComboRenderer = (MeshRenderer)textCombo.renderer;
		}
		if(textCoins != null) {
			textCoinsTransform = textCoins.transform;
		}
		if(textCoins != null) {
			textCoinsRenderer = (MeshRenderer)textCoins.renderer;
		}
		if(eCoinRenderer != null) {
			eCoinTransform = eCoinRenderer.transform;
		}
	}
	
	/// <summary>
	/// Re-enables Update and resets both labels to start scale with zeroed text, but leaves run
	/// totals such as currentScore, which Clear resets.
	/// </summary>
	public virtual void Init () {
		enabled = true;
		comboTimer = 0;
		coinsTimer = 0;
		currentHitComboCount = lastHitComboCount = kickedComboCount = 0;
		lastCoinsCollectedCount = 0;
		showComboStat = false;
		showCoinsStat = false;
		textComboState = IDLE;
		textCoinsState = IDLE;
		if(textCombo != null) {
			textCombo.text = "x0";
		}
		if(textComboTransform != null) {
			textComboTransform.localScale = new Vector3(START_X_SCALE, START_Y_SCALE, 1);
		}
		if(textCoins != null) {
			textCoins.text = "000";
		}
		if(textCoinsTransform != null) {
			textCoinsTransform.localScale = new Vector3(START_X_SCALE, START_Y_SCALE, 1);
		}
		if(eCoinRenderer != null) {
			eCoinTransform.localScale = textCoinsTransform.localScale;
		}
	}

	// Update is called once per frame
	public virtual void Update () {
		float dTime = Time.deltaTime;
		if(dTime > 0.0625f)
			dTime = 0.0625f;
		// The timer runs only while a combo exists, and ComputeScore resets it on each hit during
		// play, so a combo ends 1.5 s after its last hit.
		if(currentHitComboCount >= 1) {
			comboTimer += dTime;
			if(currentHitComboCount != lastHitComboCount) {
				textCombo.text = "x" + currentHitComboCount;
				lastHitComboCount = currentHitComboCount;
			}
			if(comboTimer >= HIT_MIN_TIME && currentHitComboCount > 0) {
				// Only chains of two or more hits count as a combo, and the longest chain is kept
				// as the record.
				if(currentHitComboCount > 1) {
					maxComboCount ++;
				}
				if(currentHitComboCount > maxHitComboCount) {
					maxHitComboCount = currentHitComboCount;
				}
				comboTimer = 0;
				currentHitComboCount = lastHitComboCount = 0;
			}
		}
		// Each change in the coin count redraws the number and shows the coin icon, which is
		// hidden again when the coin label finishes fading.
		if(coinsCollectedCount != lastCoinsCollectedCount) {
			textCoins.text = string.Empty + coinsCollectedCount;
			lastCoinsCollectedCount = coinsCollectedCount;
			eCoinRenderer.gameObject.SetActive(true);
		}
		if(showComboStat) {
			if(textComboState == SCALE_DOWN) {
				// Scale falls by 1 per second, so a label starting at 1.5 needs 0.5 s to drop
				// below 1.0, where it is snapped to exactly 1.0 and starts fading.
				textComboTransform.localScale -= new Vector3(dTime, dTime, 0);
				if(textComboTransform.localScale.x < START_X_SCALE) {	
					textComboState = FADE;
					float tmpF = START_X_SCALE;
					Vector3 tmpV = textComboTransform.localScale;
					tmpV.x = tmpF; 
					textComboTransform.localScale = tmpV;
					tmpF = START_Y_SCALE;
					tmpV = textComboTransform.localScale;
					tmpV.y = tmpF; 
					textComboTransform.localScale = tmpV;
				}
			} else if(textComboState == FADE) {
				textComboTransform.localScale -= new Vector3(dTime, dTime, 0);
				// Alpha falls by 1.25 per second, so from 1 it reaches 0 after 0.8 s, before the
				// scale reaches zero after 1 s.
				float newAlpha = textComboRenderer.material.color.a - (dTime * 1.25f);
				Color tmpColor = textComboRenderer.material.color;
				tmpColor.a = newAlpha;
				textComboRenderer.material.color = tmpColor;
				// Scale is snapped to zero once it goes negative so that the exact-zero test below
				// can pass; x and y shrink by the same amount, so they reach zero together.
				if(textComboTransform.localScale.x < 0) {
					float tmpF = 0;
					Vector3 tmpV = textComboTransform.localScale;
					tmpV.x = tmpF; 
					textComboTransform.localScale = tmpV;
					tmpF = 0;
					tmpV = textComboTransform.localScale;
					tmpV.y = tmpF; 
					textComboTransform.localScale = tmpV;
				}
				if(textComboTransform.localScale.x == 0)
				if(textComboTransform.localScale.y == 0) {
					showComboStat = false;
					textComboState = IDLE;
					textComboTransform.gameObject.SetActive(false);
				}
			}
		}
		if(showCoinsStat) {
			if(textCoinsState == SCALE_DOWN) {
				textCoinsTransform.localScale -= new Vector3(dTime, dTime, 0);
				// The coin icon copies the label's scale each frame so that both shrink together.
				eCoinTransform.localScale = textCoinsTransform.localScale;
				if(textCoinsTransform.localScale.x < START_X_SCALE) {	
					textCoinsState = FADE;
					float tmpF = START_X_SCALE;
					Vector3 tmpV = textCoinsTransform.localScale;
					tmpV.x = tmpF; 
					textCoinsTransform.localScale = tmpV;
					tmpF = START_Y_SCALE;
					tmpV = textCoinsTransform.localScale;
					tmpV.y = tmpF; 
					textCoinsTransform.localScale = tmpV;
				}
			} else if(textCoinsState == FADE) {
				textCoinsTransform.localScale -= new Vector3(dTime, dTime, 0);
				eCoinTransform.localScale = textCoinsTransform.localScale;
				float newAlpha = textCoinsRenderer.material.color.a - (dTime * 1.25f);
				Color tmpColor = textCoinsRenderer.material.color;
				tmpColor.a = newAlpha;
				textCoinsRenderer.material.color = tmpColor;
				if(textCoinsTransform.localScale.x < 0) {
					float tmpF = 0;
					Vector3 tmpV = textCoinsTransform.localScale;
					tmpV.x = tmpF; 
					textCoinsTransform.localScale = tmpV;
					tmpF = 0;
					tmpV = textCoinsTransform.localScale;
					tmpV.y = tmpF; 
					textCoinsTransform.localScale = tmpV;
				}
				if(textCoinsTransform.localScale.x == 0)
				if(textCoinsTransform.localScale.y == 0) {
					showCoinsStat = false;
					textCoinsState = IDLE;
					textCoinsTransform.gameObject.SetActive(false);
					eCoinRenderer.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// With soft set, only the run totals are zeroed. Otherwise the component also stops updating
	/// and both labels and the coin icon are hidden. The live combo count is left as it is.
	/// </summary>
	public virtual void Clear (bool soft) {
		if(!soft) {
			enabled = false;
			if(textComboTransform != null) {
				textComboTransform.gameObject.SetActive(false);
			}
			if(textCoinsTransform != null) {
				textCoinsTransform.gameObject.SetActive(false);
			}
			if(eCoinRenderer != null) {
				eCoinRenderer.gameObject.SetActive(false);
			}
		}
		currentScore = lastScore = 0;
		maxComboCount = maxHitComboCount= 0;
		enemiesKickedCount = starsPickedCount = coinsCollectedCount = 0;
		lastCoinsCollectedCount = 0;
	}
	
	/// <summary>
	/// With generateCombo, the points are multiplied by the hit count after it is incremented: 100
	/// points on the third hit adds 300. Otherwise the raw score is added. lastScore keeps the
	/// total from before this call.
	/// </summary>
	public static void ComputeScore(int score, bool generateCombo, Vector3 newPos) {
		if(generateCombo) {
			currentHitComboCount++;
			int tScore = score * currentHitComboCount;
			lastScore = currentScore;
			currentScore += tScore;
			// The label pops up only during play updates. Outside that state the points still
			// count, but the combo timer is not reset.
			if(LoopHandler.loopMainState == LoopHandler.PLAY_STATE && LoopHandler.loopSubState == LoopHandler.UPDATE_STATE) {
				comboTimer = 0;
				showComboStat = true;
				textComboState = SCALE_DOWN;
				textComboTransform.gameObject.SetActive(true);
				float tmpF = END_X_SCALE;
				Vector3 tmpV = textComboTransform.localScale;
				tmpV.x = tmpF;
				textComboTransform.localScale = tmpV;
				tmpF = END_Y_SCALE;
				tmpV = textComboTransform.localScale;
				tmpV.y = tmpF;
				textComboTransform.localScale = tmpV;
				tmpF = 1;
				Color tmpC = textComboRenderer.material.color;
				tmpC.a = tmpF;
				textComboRenderer.material.color = tmpC;
				// The label is placed at newPos and restarts at 1.5 scale and full alpha, even if
				// an earlier pop-up was still fading.
				textComboTransform.position = newPos;
			}
		} else {
			lastScore = currentScore;
			currentScore += score;
		}
	}
	
	public static void ShowCoins() {
		// Restarts the coin pop-up at full size and alpha. Unlike the combo label, its position is
		// left unchanged.
		if(LoopHandler.loopMainState == LoopHandler.PLAY_STATE && LoopHandler.loopSubState == LoopHandler.UPDATE_STATE) {
			coinsTimer = 0;
			showCoinsStat = true;
			textCoinsState = SCALE_DOWN;
			textCoinsTransform.gameObject.SetActive(true);
			float tmpF = END_X_SCALE;
			Vector3 tmpV = textCoinsTransform.localScale;
			tmpV.x = tmpF;
			textCoinsTransform.localScale = tmpV;
			tmpF = END_Y_SCALE;
			tmpV = textCoinsTransform.localScale;
			tmpV.y = tmpF;
			textCoinsTransform.localScale = tmpV;
			tmpF = 1;
			Color tmpC = textCoinsRenderer.material.color;
			tmpC.a = tmpF;
			textCoinsRenderer.material.color = tmpC;
		}
	}
	
	/// <summary>
	/// Records the current chain into the combo stats, clears it and sends the combo label straight
	/// to fading. The label animates only if showComboStat is still set; otherwise the next hit
	/// during play sets SCALE_DOWN again.
	/// </summary>
	public static void FlushComboStats() {
		// Flush Hit Combo
		if(currentHitComboCount > 0) {
			if(currentHitComboCount > 1) {
				maxComboCount ++;
			}
			if(currentHitComboCount > maxHitComboCount) {
				maxHitComboCount = currentHitComboCount;
			}
		}
		comboTimer = 0;
		currentHitComboCount = lastHitComboCount = kickedComboCount = 0;
		textComboState = FADE;
	}
	
	/// <summary>
	/// Takes the same steps as FlushComboStats.
	/// </summary>
	public static void ResetCurrentHitsCombo() {
		// Flush Hit Combo
		if(currentHitComboCount > 0) {
			if(currentHitComboCount > 1) {
				maxComboCount ++;
			}
			if(currentHitComboCount > maxHitComboCount) {
				maxHitComboCount = currentHitComboCount;
			}
		}
		comboTimer = 0;
		currentHitComboCount = lastHitComboCount = kickedComboCount = 0;
		textComboState = FADE;
	}
}
