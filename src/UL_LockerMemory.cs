/*
 * Sets up one chapter of a train ride and animates passengers at stops. fillMemory reloads text,
 * hides NPCs and dialogue, replaces the shared UL.manager.locker flags with that chapter's
 * starting values and starts a stop coroutine. Each stop coroutine runs organizeStop alongside
 * flickSeqTitle. organizeStop sets UL.manager.organizingPassengers to true before its first yield
 * and clears it at the end, so callers can poll it right away. Passenger lists are five slots of
 * mini_npcs indices, where 0 counts as nobody.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using Random = UnityEngine.Random;

public class UL_LockerMemory : MonoBehaviour
{
    public GameObject sequenceTitle;
    public GameObject miniGO;
    public UL_NPC[] npcs;
    public Sprite[] mini_npcs;
    public UL_Dialogue dialogue;
    public Text seqTitle;

    /// <summary>
    /// Filled in Awake from the first five children of miniGO, so miniGO needs at least five
    /// children. Every loop in organizeStop assumes exactly five slots.
    /// </summary>
    private RectTransform[] minis = new RectTransform[5];
    // Use this for initialization
    public void Awake()
	{
		for (int a = 0; a < 5; a++)
		{
			minis[a] = miniGO.transform.GetChild(a).GetComponent<RectTransform>();
		}
	}

	/// <summary>
	/// Chapter 0 and any unknown value only hide the NPCs. Chapters 1 to 3 replace the locker
	/// outright, so flags set earlier are lost. Chapter 4 leaves the existing locker untouched.
	/// </summary>
	public void fillMemory(int chapter)
	{
		// The Book is cleared and the UI text reloaded before the "SeqN" keys are read.
		Book.clear();
		Book.load_XML_Res("Underline", "UI/UI");

		foreach(UL_NPC n in npcs)
		{
			n.gameObject.SetActive(false);
		}
		dialogue.speakerFace.gameObject.SetActive(false);
		dialogue.talkCam("reset");
		dialogue.gameObject.SetActive(false);

		switch(chapter)
		{
		case 0:
		default:
			foreach(UL_NPC n in npcs)
			{
				n.gameObject.SetActive(false);
			}
			break;
		case 1:
			sequenceTitle.transform.GetChild(0).GetComponent<Text>().text = Book.read("Seq1");
			// Writes the chapter number into the great-grandchild label. Chapter 4 writes "?"
			// there instead.
			sequenceTitle.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = chapter.ToString();
			sequenceTitle.SetActive(true);
			UL.manager.menu.showMenu(10);

			Book.load_XML_ResCode("UnderLine", "C1/GarnetraBot");
			Book.load_XML_ResCode("UnderLine", "C1/AlphaSeven");

			// Focus flags start at 0 and branch flags at 1. Chapter 1 is the only case that does
			// not take Player from PlayerPrefs.
			UL.manager.locker = new Dictionary<string,int>()
			{
				{"Player",0},
				{"Focus_Open",0},
				{"Focus_Disappear",0},
				{"Focus_Suspicious",0},
				{"Focus_FallPalace",0},
				{"Focus_Human",0},
				{"Focus_RedTek",0},
				{"Focus_Override",0},
				{"Focus_Turing",0},
				{"Focus_Joke",0},
				{"A7_FinalBranch_A0",1},
				{"A7_FinalBranch_A1",1},
				{"A7_FinalBranch_A2",1},
				{"A7_FinalBranch_F0",1},
				{"A7_FinalBranch_F1",1},
				{"Seq1End", 0}
			};

			npcs[0].gameObject.SetActive(true);
			// Only chapter 1 resets the parent transform.
			transform.parent.position = new Vector3(0,0,2);
			transform.parent.rotation = Quaternion.identity;
			
			UL.manager.sequence = 1;
			UL.manager.station = 0;

			UL.manager.play(8, false);
			StartCoroutine(bootSeq1());
			break;

		case 2:
			sequenceTitle.transform.GetChild(0).GetComponent<Text>().text = Book.read("Seq2");
			sequenceTitle.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = chapter.ToString();
			sequenceTitle.SetActive(true);
			UL.manager.menu.showMenu(10);

			Book.load_XML_ResCode("UnderLine", "C1/GarnetraBot");
			Book.load_XML_ResCode("UnderLine", "C2/Listener2");
			Book.load_XML_ResCode("UnderLine", "C2/OmicronThree");
			Book.load_XML_ResCode("UnderLine", "C2/PiThreeOne");

			UL.manager.locker = new Dictionary<string,int>()
			{
				{"Player",4},
				{"Focus_Open",1},
				{"Focus_Disappear",1},
				{"Focus_Suspicious",1},
				{"Focus_FallPalace",0},
				{"Focus_Human",0},
				{"Focus_RedTek",0},
				{"Focus_Override",0},
				{"Focus_Turing",0},
				{"Focus_Joke",0},
				{"O3_Cities_London",1},
				{"O3_Cities_SanFran",1},
				{"O3_Cities_Mumbai",1},
				{"O3_FirstBranch_F1",1},
				{"O3_FirstBranch_F2",1},
				{"O3_FirstBranch_F3",1},
				{"O3_FallPalaceKnown",0},
				{"O3_SecondBranch_F0",1},
				{"O3_SecondBranch_F1",1},
				{"O3_SecondBranch_F2",1},
				{"O3_SecondBranch_F3",1},
				{"P31_FinalBranch_F0",1},
				{"P31_FinalBranch_F1",1},
				{"P31_FinalBranch_F2",1},
				{"P31_FinalBranch_F3",1},
				{"Seq2End", 0}
			};
			// A saved value overrides the default Player value of 4.
			if(PlayerPrefs.HasKey("UL_Player")) UL.manager.locker["Player"] = PlayerPrefs.GetInt("UL_Player");


			npcs[2].gameObject.SetActive(true);
			npcs[3].gameObject.SetActive(true);
			npcs[4].gameObject.SetActive(true);
			
			UL.manager.sequence = 2;
			UL.manager.station = 2;

			UL.manager.play(9, false);
			// Stop 3 unloads icon 1, which is the passenger that bootSeq1 boarded.
			StartCoroutine(stopTheTrain(3));
			break;

		case 3:
			sequenceTitle.transform.GetChild(0).GetComponent<Text>().text = Book.read("Seq3");
			sequenceTitle.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = chapter.ToString();
			sequenceTitle.SetActive(true);
			UL.manager.menu.showMenu(10);

			Book.load_XML_ResCode("UnderLine", "C1/GarnetraBot");
			Book.load_XML_ResCode("UnderLine", "C3/Listener3");
			Book.load_XML_ResCode("UnderLine", "C3/SigmaTwo");
			Book.load_XML_ResCode("UnderLine", "C3/OmegaFiveNiner");
			Book.load_XML_ResCode("UnderLine", "C3/UpsilonSevenOne");

			UL.manager.locker = new Dictionary<string,int>()
			{
				{"Player",4},
				{"Focus_Open",1},
				{"Focus_Disappear",1},
				{"Focus_Suspicious",1},
				{"Focus_FallPalace",0},
				{"Focus_Human",1},
				{"Focus_RedTek",1},
				{"Focus_Override",0},
				{"Focus_Turing",0},
				{"Focus_Joke",0},
				{"Focus_First",0},

				{"AskForReason",0},
				{"ReasonForCode",0},
				{"Joking",0},
				{"JokeHeard",0},

				{"S2_FinalBranch_F0",1},
				{"S2_FinalBranch_F1",1},
				{"S2_FinalBranch_F2",1},
				{"S2_FinalBranch_F3",1},
				{"S2_FinalBranch_F4",1},
				{"S2_FinalBranch_F5",1},
				{"U71_FirstBranch_F0",1},
				{"U71_FirstBranch_F1",1},
				{"U71_FirstBranch_F2",1},
				{"U71_FirstBranch_F3",1},
				{"U71_FirstBranch_F4",1},
				{"U71_FirstBranch_F5",1},
				{"U71_SecondBranch_F0",1},
				{"U71_SecondBranch_F1",1},
				{"U71_SecondBranch_F2",1},
				{"U71_SecondBranch_F3",1},
				{"U71_SecondBranch_F4",1},
				{"U71_SecondBranch_F5",1},
				{"O59_Nickname",0},
				{"O59_FinalBranch_F0",1},
				{"O59_FinalBranch_F1",1},
				{"O59_FinalBranch_F2",1},
				{"O59_FinalBranch_F4",1},
				{"O59_FinalBranch_F5",1},
				{"O59_FinalBranch_F6",1},
				{"O59_FinalBranch_F7",1},
				{"S2_Active",1},
				{"O59_Active",0},
				{"Seq3End",0}
			};
			if(PlayerPrefs.HasKey("UL_Player")) UL.manager.locker["Player"] = PlayerPrefs.GetInt("UL_Player");

			npcs[5].gameObject.SetActive(true);
			npcs[7].gameObject.SetActive(true);
			npcs[8].gameObject.SetActive(true);
			
			UL.manager.sequence = 3;
			UL.manager.station = 5;
			
			UL.manager.play(10, false);
			StartCoroutine(stopTheTrain(6));
			break;
		case 4:
			sequenceTitle.transform.GetChild(0).GetComponent<Text>().text = Book.read("Seq4");
			sequenceTitle.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "?";
			sequenceTitle.SetActive(true);
			UL.manager.menu.showMenu(10);
			
			UL.manager.sequence = 4;
			UL.manager.station = 10;

			UL.manager.play(11, false);
			StartCoroutine(bootSeqEnd());
			break;
		}
	}

	IEnumerator bootSeq1()
	{
		StartCoroutine(flickSeqTitle());
		// Nobody leaves, and icon 1 boards in the first slot.
		StartCoroutine(organizeStop(new int[]{0,0,0,0,0},new int[]{1,0,0,0,0}));
		// NPCs go to the stop
		while(UL.manager.organizingPassengers){yield return null;}
		UL.manager.trainMoving = true;

		seqTitle.gameObject.SetActive(false);
		sequenceTitle.SetActive(false);
		// Leaves a 1.5 s pause after the title hides, before the first NPC speaks.
		yield return new WaitForSeconds(1.5f);

		UL.manager.gameState = GameState.Dialogue;
		UL.manager.talkLeft = true;
		npcs[0].talk();
	}

	IEnumerator bootSeqEnd()
	{
		StartCoroutine(flickSeqTitle());
		// Only unloads passengers and boards nobody.
		StartCoroutine(organizeStop(new int[]{6,7,0,8,0},new int[]{0,0,0,0,0}));
		while(UL.manager.organizingPassengers){yield return null;}

		seqTitle.gameObject.SetActive(false);
		sequenceTitle.SetActive(false);
		UL.manager.menu.gameObject.SetActive(true);
		// gameState is reset to 0 before memory 0 is requested and menu 6 is shown.
		UL.manager.gameState = 0;
		UL.manager.requestMemory(0);
		UL.manager.menu.showMenu(6);

		// The train keeps moving for 2.1 s behind the menu, then stops.
		yield return new WaitForSeconds(2.1f);
		UL.manager.trainMoving = false;
	}

	public IEnumerator stopTheTrain(int stop)
	{
		sequenceTitle.SetActive(true);
		// gameState is saved and replaced by 99 while the stop runs, then restored at the end.
		// Stops 3 and 6 restore 10 instead of the saved value. Stops 7 and 8 restore the saved
		// value.
		int tempGameState = UL.manager.gameState;
		UL.manager.gameState = 99;

		// Stops 7 and 8 change passengers without the title flicker. For any other value nothing
		// starts, so the wait below ends as soon as the flag is false.
		switch(stop)
		{
		case 3:
			//Load people on at stop 3
			StartCoroutine(flickSeqTitle());
			StartCoroutine(organizeStop(new int[]{1,0,0,0,0},new int[]{2,3,0,4,0}));
			tempGameState = 10;
			break;
		case 6:
			//Load people on at stop 6
			StartCoroutine(flickSeqTitle());
			StartCoroutine(organizeStop(new int[]{2,3,0,4,0},new int[]{5,6,0,8,0}));
			tempGameState = 10;
			break;
		case 7:
			//Load person on after first dialogue
			StartCoroutine(organizeStop(new int[]{0,0,0,0,0},new int[]{7,0,0,0,0}));
			// Activated together with icon 7 boarding.
			npcs[6].gameObject.SetActive(true);
			break;
		case 8:
			//Unload person after first dialogue
			StartCoroutine(organizeStop(new int[]{5,0,0,0,0},new int[]{0,0,0,0,0}));
			npcs[5].gameObject.SetActive(false);
			break;
		}

		// NPCs go to the stop
		while(UL.manager.organizingPassengers){yield return null;}

		seqTitle.gameObject.SetActive(false);
		sequenceTitle.SetActive(false);
		UL.manager.gameState = tempGameState;
		UL.manager.trainMoving = true;
	}

	/// <summary>
	/// Runs in two phases. First the leaving icons rise and walk right, then the joining icons
	/// enter mirrored from the right and settle. Each phase is skipped when all its slots are 0.
	/// </summary>
	private IEnumerator organizeStop(int[] leaving, int[] joining)
	{
		UL.manager.organizingPassengers = true;
		StartCoroutine(UL.manager.inStop());
		bool passengers = false;
		for(int a = 0; a < 5; a++)
		{
			if(leaving[a] != 0) passengers = true;
			// A slot with 0 still gets mini_npcs[0]. It only fails to count as a passenger.
			minis[a].GetComponent<Image>().sprite = mini_npcs[leaving[a]];
			minis[a].GetComponent<Image>().SetNativeSize();
			minis[a].localScale = Vector3.one;
			// Slots sit 27 units apart: x = 15, 42, 69, 96, 123.
			minis[a].anchoredPosition = new Vector2(15 + 27*a, -16);
		}

		if(passengers)
		{
			// Stop bobbing
			float timer = Time.time;
			while(minis[0].anchoredPosition.y < -8)
			{
				// The multiplier of 2 makes the rise from -16 to -8 take 0.5 s. Lerp clamps at -8,
				// which is exactly where the loop condition ends.
				int tempY = Mathf.FloorToInt(Mathf.Lerp(-16,-8,(Time.time - timer)*2));
				for(int a = 0; a < 5; a++)
				{
					minis[a].anchoredPosition = new Vector2(minis[a].anchoredPosition.x, tempY);
				}
				yield return null;
			}



			// Move Passengers
			timer = Time.time;
			UL.manager.play(5,false);
			// Lerp over (elapsed)/2 reaches x = 150 after 2 s and clamps there, so this loop
			// always ends.
			while(minis[0].anchoredPosition.x < 150)
			{
				for(int a = 0; a < 5; a++)
				{
					int tempX = Mathf.FloorToInt(Mathf.Lerp(15,150,(Time.time - timer)/2));
					int tempY;
					// Bob by the parity of x/10, using the position before this frame's move. For
					// example, x=42 gives 4, which is even, so y is -8. x=55 gives 5, so y is -9.
					if(Mathf.FloorToInt(minis[a].anchoredPosition.x/10)%2 == 0) tempY = -8;
					else tempY = -9;
					minis[a].anchoredPosition = new Vector2(tempX + 27*a, tempY);
				}
				yield return null;
			}
		}

		passengers = false;
		for(int a = 0; a < 5; a++)
		{
			if(joining[a] != 0) passengers = true;
			minis[a].GetComponent<Image>().sprite = mini_npcs[joining[a]];
			minis[a].GetComponent<Image>().SetNativeSize();
			minis[a].localScale = new Vector3(-1,1,1);
			// The joining icons are flipped with scale x -1 and placed from x = 172 to face and
			// walk left.
			minis[a].anchoredPosition = new Vector2(172 + 27*a, -8);
		}

		if(passengers)
		{
			// Move Passengers
			float timer = Time.time;
			UL.manager.play(5,false);
			// Slot 0 walks from 172 down to 36 in 2 s, and the other slots follow 27 units apart.
			while(minis[0].anchoredPosition.x > 36)
			{
				for(int a = 0; a < 5; a++)
				{
					int tempX = Mathf.FloorToInt(Mathf.Lerp(172,36,(Time.time - timer)/2));
					int tempY;
					if(Mathf.FloorToInt(minis[a].anchoredPosition.x/10)%2 == 0) tempY = -8;
					else tempY = -9;
					minis[a].anchoredPosition = new Vector2(tempX + 27*a, tempY);
				}
				yield return null;
			}

			// Start bobbing
			timer = Time.time;
			// Drops back from -8 to -16 in 0.5 s. Lerp ends exactly at -16, which stops the loop.
			while(minis[0].anchoredPosition.y > -16)
			{
				int tempY = Mathf.FloorToInt(Mathf.Lerp(-8,-16,(Time.time - timer)*2));
				for(int a = 0; a < 5; a++)
				{
					minis[a].anchoredPosition = new Vector2(minis[a].anchoredPosition.x, tempY);
				}
				yield return null;
			}
		}

		// Cleared only after both phases, which releases every coroutine polling this flag.
		UL.manager.organizingPassengers = false;

		yield return null;
	}

	/// <summary>
	/// Alternates a dim colour for a random 0.05 to 0.5 s with a bright colour for 0.1 s. It stops
	/// after a waiter deactivates seqTitle and isActiveAndEnabled turns false.
	/// </summary>
	IEnumerator flickSeqTitle()
	{
		seqTitle.gameObject.SetActive(true);
		while(seqTitle.isActiveAndEnabled)
		{
			seqTitle.color = new Color32(129,169,175,255);
			yield return new WaitForSeconds(Random.Range(0.05f,0.5f));
			seqTitle.color = new Color32(197,247,255,255);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
