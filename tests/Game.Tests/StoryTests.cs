/*
 * Drives the home screen through Driver to open the story list, checks its locked and unlocked
 * entries, then plays a story by taps, by a choice button or by the skip button, and checks that
 * it closes back to the list. Each input is followed by a fixed number of frames, so the asserted
 * text depends on those waits covering the typing and the transitions. The last test quits and
 * restarts on the same data path to check that the badge on the story button is kept until the
 * list is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The story viewer: the list of stories from home, a script played line by line with faces and a choice.
    /// </summary>
    public class StoryTests
    {
        const string LIST = "CanvasHome/StorySelect(Clone)/Body";
        const string STORY = "CanvasHome/Story(Clone)";
        static string text(string path) => Driver.find(path).GetComponent<Text>().text;
        /// <summary>
        /// The + 1 skips the first child of Back, so icon(0) is its second child.
        /// </summary>
        static Transform icon(int i) => Driver.find(LIST + "/Back").transform.GetChild(i + 1);

        /// <summary>
        /// Goes home, sets the language flag before the list is built, unlocks the one story index
        /// given, then opens the list and asserts the scene switched.
        /// </summary>
        static GameData open(int unlock, bool english = false)
        {
            GameData gd = Run.toHome();
            SaveData.english = english;
            gd.sd.unlock_story[unlock] = true;
            Assert.True(Driver.click("CanvasHome/buttonStory"));
            // Two frames let the scene change from the click land before the scene is read.
            Driver.frames(2);
            Assert.Equal(GameMain.Scene.STORY, GameMain.scene);
            return gd;
        }

        [Fact]
        public void aStoryIsPlayedToItsEndThroughAChoice()
        {
            GameData gd = open(1);
            // The entry at icon(1) is still locked here: it shows the placeholder title, the Lock
            // overlay and a button that can't be pressed.
            Assert.Equal("旅立ち", icon(0).GetComponentInChildren<Text>().text);
            Assert.Equal("？？？", icon(1).GetComponentInChildren<Text>().text);
            Assert.True(icon(1).Find("Lock").gameObject.activeSelf);
            Assert.False(icon(1).GetComponent<Button>().interactable);

            // 45 frames let the list hide and the story open before its first line is read.
            Assert.True(Driver.click(LIST + "/Back/icon_base(Clone)"));
            Driver.frames(45);
            Assert.False(Driver.find(LIST).activeSelf);
            Assert.NotNull(Driver.find(STORY + "/Faces/hero"));
            Assert.Equal("今日から旅に出る。", text(STORY + "/TextWindow/Text0"));
            // Only the first row is typed on opening; each tap adds the next row.
            Assert.Equal("", text(STORY + "/TextWindow/Text1"));
            Driver.tap(320, 300);
            Driver.frames(40);
            Assert.Equal("村のみんなが見送ってくれた。", text(STORY + "/TextWindow/Text1"));
            Driver.tap(320, 300);
            // The longer wait lets the third row finish typing before the choice buttons are
            // checked.
            Driver.frames(100);
            Assert.Equal("王様「勇者よ、魔王を倒してくれるか？」", text(STORY + "/TextWindow/Text2"));
            Driver.tap(320, 300);
            Driver.frames(5);
            Assert.Equal("いいえ", text(STORY + "/TextWindow/Selects/button_select1/Text"));
            Assert.False(Driver.find(STORY + "/TextWindow/Selects/button_select2").activeSelf);

            // Picking select1 hides the choices and puts its reply in the third row; the words of
            // the other branch must not appear anywhere on screen.
            Assert.True(Driver.click(STORY + "/TextWindow/Selects/button_select1"));
            Driver.frames(60);
            Assert.False(Driver.find(STORY + "/TextWindow/Selects").activeSelf);
            Assert.Equal("勇者「少し考えさせてください。」", text(STORY + "/TextWindow/Text2"));
            Assert.DoesNotContain("おまかせください", Driver.screen());
            Driver.tap(320, 300);
            Driver.frames(60);
            Assert.Equal("こうして勇者の旅が始まった。", text(STORY + "/TextWindow/Text2"));
            Transform king = Driver.find(STORY + "/Faces/king").transform;
            // At the end the king's face sits 600 units right of face_base.
            Assert.Equal(king.parent.Find("face_base").localPosition.x + 600, king.localPosition.x);
            Driver.tap(320, 300);
            Driver.frames(5);

            // The last tap destroys the story object, brings the list back, raises the show count
            // of story 1 to 1 and plays the story sound.
            Assert.Null(Driver.find(STORY));
            Assert.True(Driver.find(LIST).activeSelf);
            Assert.Equal(1, gd.sd.story_showNum[1]);
            Assert.Contains("story", Driver.played);
            // button_end leaves the list: the scene becomes LEVELUP and the list object is
            // destroyed.
            Assert.True(Driver.click(LIST + "/button_end"));
            Driver.frames(2);
            Assert.Equal(GameMain.Scene.LEVELUP, GameMain.scene);
            Assert.Null(Driver.find("CanvasHome/StorySelect(Clone)"));
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void skipPlaysTheStoryWithoutTapsInEnglish()
        {
            // The #2 suffix picks the second clone named icon_base under Back, which is story 2
            // here.
            open(2, true);
            Assert.Equal("The North Cave", icon(1).GetComponentInChildren<Text>().text);
            Assert.True(Driver.click(LIST + "/Back/icon_base(Clone)#2"));
            // Skip is clicked at once and no tap follows, so the lines have to advance on their
            // own.
            Assert.True(Driver.click(STORY + "/button_skip"));
            Driver.frames(15);
            Assert.Contains("I will go at once.", Driver.screen());
            Driver.frames(15);
            Assert.Null(Driver.find(STORY));
            Assert.True(Driver.find(LIST).activeSelf);
            Assert.Empty(Driver.errors);
        }

        [Fact]
        public void aQuestOpensItsStoryAndTheBadgeStaysOnUntilTheListOpens()
        {
            // The same path is used after the quit, so the second start loads what the first one
            // saved.
            string path = Run.newDataPath();
            GameData gd = Run.toHome(path);
            Driver.frames(20);
            Assert.False(Driver.find("CanvasHome/buttonStory/New").activeSelf);
            // quest 81 carries story 3: its first success opens it
            gd.addQuestSuccessNum(81);
            Assert.True(gd.sd.unlock_story[3]);
            Driver.frames(20);
            Assert.True(Driver.find("CanvasHome/buttonStory/New").activeSelf);
            // After quit the badge can only come back from the saved data.
            Driver.quit();

            Run.toHome(path);
            Driver.frames(20);
            Assert.True(Driver.find("CanvasHome/buttonStory/New").activeSelf);
            Driver.click("CanvasHome/buttonStory");
            Driver.frames(20);
            // Opening the list clears the badge.
            Assert.False(Driver.find("CanvasHome/buttonStory/New").activeSelf);
            Assert.Empty(Driver.errors);
        }
    }
}
