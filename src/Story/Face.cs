/*
 * Each frame, Update slides x toward moveX at moveSpeed, raises y in a hop while jump_c counts
 * down, and hides the balloon once balloon_c runs out. init sets basePos and the loader, so it
 * comes before move or balloon; the callers poll isMoveEnd and isBalloonEnd to wait.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Story{
	/// <summary>
	/// A face on the story stage, cloned from face_base: slides between the stage positions,
	/// hops, and shows a balloon for a while. Its object name is its ctrID.
	/// </summary>
	public class Face : MonoBehaviour{
		MyWork w;
		public Image img;
		public GameObject ob_balloon;
		public Image img_balloon;
		//位置 (face_baseからのx)//
		public enum Pos{
			LEFT,
			CENTER,
			RIGHT,
			LEFT_OUT,
			RIGHT_OUT
		}
		/// <summary>
		/// Indexed by Pos and added to basePos.x, e.g. RIGHT puts the face at basePos.x+200.
		/// </summary>
		static float[] POS_X={-200,0,200,-600,600};
		//移動速度 (1秒あたり)//
		public enum Speed{
			ZERO,
			SLOW,
			NORMAL,
			FAST
		}
		/// <summary>
		/// Indexed by Speed: SLOW crosses from LEFT to RIGHT (400 units) in about 0.67 s.
		/// </summary>
		static float[] SPEED_X={0,600,1200,2400};
		Vector3 basePos;
		//移動//
		bool moving=false;
		float moveX;
		float moveSpeed;
		//ジャンプ//
		float jump_c=0;
		const float JUMP_TIME=0.3f;
		const float JUMP_H=40;
		//吹き出し//
		float balloon_c=0;
		const float BALLOON_TIME=1;
		void Update () {
			Vector3 pos=transform.localPosition;
			if(moving){
				pos.x=Mathf.MoveTowards(pos.x,moveX,moveSpeed*Time.deltaTime);
				// MoveTowards lands exactly on the target, so this exact compare ends the move.
				if(pos.x==moveX){
					moving=false;
				}
			}
			if(jump_c>0){
				jump_c=Mathf.Max(0,jump_c-Time.deltaTime);
				// The sine climbs from 0 to 40 at 0.15 s and returns to 0, so y ends back on
				// basePos.y.
				pos.y=basePos.y+Mathf.Sin(Mathf.PI*jump_c/JUMP_TIME)*JUMP_H;
			}
			transform.localPosition=pos;
			if(balloon_c>0){
				balloon_c=balloon_c-Time.deltaTime;
				if(balloon_c<=0){
					ob_balloon.SetActive(false);
				}
			}
		}
		//初期化//
		public void init(string id,Pos p,string ctrID){
			w=new MyWork();
			name=ctrID;
			img.sprite=w.loadRSprite("img/story/face"+id);
			basePos=transform.localPosition;
			Vector3 pos=basePos;
			pos.x=basePos.x+POS_X[(int)p];
			transform.localPosition=pos;
			moveX=pos.x;
		}
		public void move(Pos p,Speed speed){
			moveX=basePos.x+POS_X[(int)p];
			// ZERO places the face at once and stops any move in progress.
			if(speed==Speed.ZERO){
				Vector3 pos=transform.localPosition;
				pos.x=moveX;
				transform.localPosition=pos;
				moving=false;
				return;
			}
			moveSpeed=SPEED_X[(int)speed];
			moving=true;
		}
		public void jump(){
			jump_c=JUMP_TIME;
		}
		public void balloon(string id){
			img_balloon.sprite=w.loadRSprite("img/story/balloon"+id);
			ob_balloon.SetActive(true);
			balloon_c=BALLOON_TIME;
		}
		public bool isMoveEnd(){
			return !moving;
		}
		public bool isBalloonEnd(){
			return balloon_c<=0;
		}
	}
}
