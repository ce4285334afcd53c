/*
 * Sets up one enemy-selection button: SetEnemyButtonInfo stores its index, shows it as a 1-based
 * label and picks face and lock sprites by TitleController.EnemyMode. It also registers a click
 * listener that records the index in AppManager.selectedPitcherNum before running the caller's
 * action. SetSelectedColor then tints the button white when its stored index matches and gray
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EnemySelectButtonScript : MonoBehaviour {

	public Sprite[] charaSprites;
	public Sprite[] lockSprites;
	public Sprite[] charaSprites2;
	public Sprite[] lockSprites2;
	public Button myButton;
	public Text textEnemyName;
	public Text textSelectNum;
	int selectNum;
	string enemyName;
	public GameObject lockImage;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetEnemyButtonInfo(int selectNum, string enemyName, UnityAction onClickAction){

		this.selectNum = selectNum;
		this.enemyName = enemyName;
		this.textSelectNum.text = "No." + (selectNum + 1).ToString();
		textEnemyName.text = string.Empty;

		Image myImage = this.lockImage.GetComponent<Image>();

		// Modes 0 and 1 index their own arrays by selectNum, so each array needs at least
		// selectNum + 1 sprites; any other mode leaves both sprites unchanged.
		if (TitleController.EnemyMode == 0)
		{
			myButton.image.sprite = charaSprites [selectNum];
			myImage.sprite = lockSprites [selectNum];
		}

		if (TitleController.EnemyMode == 1)
		{

			myButton.image.sprite = charaSprites2 [selectNum];
			myImage.sprite = lockSprites2 [selectNum];
		}

		//リスナーにメソッドを登録
		myButton.onClick.AddListener(() => 
				{
			AppManager.selectedPitcherNum = selectNum;
			onClickAction();
		} );
	}
	
	public void SetSelectedColor(int n){

		if (selectNum == n)
			myButton.image.color = Color.white;
		else
			myButton.image.color = Color.gray;
	}
}
