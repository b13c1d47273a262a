/*
 * Runs the application loop for one top-level form: it holds the current scene, forwards mouse
 * events to it, and drives its steps and frames. MainLoop runs a scene step on every call and
 * advances a frame once the clock passes nextRefreshTime. A scene requested with changeScene takes
 * over at the start of the next step, and the old scene is then disposed. A cancel flag is shared
 * with the GUI: Cancel sets it, GetCancelFlag reads it, and RefreshCancelFlag clears it.
 */
using System;
using System.Windows.Forms;

namespace emoti{
	public class Emoti : IDisposable
	{
		
		private frmMain _form;//初期化時に指定されなかった場合はnullとなる。

		private AbstractScene scene;
		private AbstractScene nextScene;
		private Data.SongCharacter songCharacter;
		public int cursorX = 0;
		public int cursorY = 0;

		//処理速度最適化用
		private long startupTime;
		private long nextRefreshTime;
		private long frameCount;
		private long waitTime;

        public int percentage;
        public int remainingTime;
        public string remainingTimeStr="Unknown";

        private bool cancelFlag = false;
        public void Cancel(){cancelFlag = true;}
        public bool GetCancelFlag(){return cancelFlag;}
        public void RefreshCancelFlag(){cancelFlag = false;}

        public bool InitializeApplication(frmMain topLevelForm)
        {
            //フォームが指定されているので指定します。
            _form = topLevelForm;
			
			//バックリンク
			topLevelForm.setEmoti(this);

			//シーン初期化
			scene = new OpeningScene(this);

			startupTime = DateTime.Now.Ticks;
			// DateTime ticks are 100 ns, so 333,333 ticks is about 33 ms, roughly 30 frames per
			// second.
			waitTime = 1000000L / 3;
			nextRefreshTime = startupTime + waitTime;

            //初期描画
            draw();

			return true;
		}
		/// <summary>
		/// メインループを実行する。
		/// (本処理は一工程ごとに表示更新は行わないようにし)
		/// </summary>
		public void MainLoop(){

			processOneStep();

			if(nextRefreshTime < DateTime.Now.Ticks){
				stepOneScene();
			}

		}

		public void draw()
		{
			if (_form != null)
			{
				try
				{
					scene.draw(_form.CreateGraphics());
				}
				catch
				{
				}
			}
		}
		public Form getTopLevelForm(){
			return _form;
		}

		public Data.SongCharacter getSongCharacter(){
			return songCharacter;
		}
		public void setSongCharacter(Data.SongCharacter sc){
			songCharacter = sc;
		}
		private void processOneStep(){
			if(nextScene != null){
				AbstractScene old = scene;
				scene = nextScene;
				old.dispose();
				nextScene = null;
			}
			scene.processOneStep();
		}
		/// <summary>
		/// シーンを一つ進める
		/// </summary>
		private void stepOneScene()
		{
            frameCount++;
			scene.setFrameIndex((int)frameCount);
			draw();

            // The schedule is advanced from its old value, not from the current time, so a late
            // loop catches up one frame per call until it is back on time.
            nextRefreshTime += waitTime;
			
		}
		public void onMouseDown(Object sender,System.Windows.Forms.MouseEventArgs e){
			scene.onMouseDown(sender,e);
		}
		public void onMouseMove(Object sender,System.Windows.Forms.MouseEventArgs e){
			cursorX = e.X;
			cursorY = e.Y;
			scene.onMouseMove(sender, e);
		}
		public void onMouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			scene.onMouseUp(sender, e);
		}

		public void changeScene(AbstractScene nextScene){
			this.nextScene = nextScene;
		}

		public void exit()
		{
			Application.Exit();
		}

		public void Dispose()
		{
			scene.dispose();
		}
	}
}
