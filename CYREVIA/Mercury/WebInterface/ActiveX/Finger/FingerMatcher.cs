/*
 * A Windows Forms user control, exposed to COM, that captures a fingerprint through the NBioBSP
 * SDK and checks it against a reference print. The host sets Base_Value_ToCompare with a base64
 * INCITS 378 template, which is converted into a stored FIR. On load the control enumerates
 * readers and disables its button when none are found. A click resets state, opens the reader,
 * captures with the options from SetDeviceOptions and verifies against the stored FIR. Only on a
 * match is the capture exported back to INCITS 378 bytes and offered, base64-encoded, through
 * Valor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using NITGEN.SDK.NBioBSP;

namespace CYREVIA.Mercury.WebInterface.ActiveX.Finger{
#region Interop
	// AutoDual generates a dual COM class interface, so COM clients can reach the public members
	// such as Valor, Base_Value_ToCompare and FingersMatch.
	[SecurityPermissionAttribute(SecurityAction.Demand), 
	ClassInterface(ClassInterfaceType.AutoDual)
	]
#endregion
public class FingerMatcher : System.Windows.Forms.UserControl , iFingerReader,iFingerMatcher{
	/// <summary>
	/// Created only in FingerMatcher_Load and shared by every SDK call in the control.
	/// </summary>
	NITGEN.SDK.NBioBSP.NBioAPI Device;
	NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_OPTION DeviceOptions;
	/// <summary>
	/// Holds the latest capture; ResetCaptures replaces it with a new empty FIR rather than null.
	/// </summary>
	NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR CapturedFirs;
	/// <summary>
	/// Exported template of the last capture, kept only when that capture matched.
	/// </summary>
	byte[] gResult;
	/// <summary>
	/// Reference print for VerifyMatch; null when never set or when conversion failed.
	/// </summary>
	NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR gBase_Value_ToCompare;

		
		//Requisito: Obter valor da impressão gerada pelo leitor. Será exposto na propriedade valor.
		public string Valor{
			get{
				// Empty before any matching capture and after every reset or mismatch.
				if (gResult == null) return String.Empty;

				return Convert.ToBase64String(gResult);
			}
		}
		//Requisito: Comparar a leitura de um dedo com uma impressão digital obtida anteriormente. Essa impressão digital será passada em forma de base64 na propriedade Base_Value_ToCompare.
		public string Base_Value_ToCompare{
			set{
				try{
					byte[] inbase64 = null;
					NITGEN.SDK.NBioBSP.NBioAPI.Type.HFIR hFIR ;
					
					// Invalid base64 throws, and the catch clears the stored print, so no later match
					// runs against the previous reference print.
					inbase64 = Convert.FromBase64String(value);
					// Uses Device from FingerMatcher_Load, so this setter depends on the control
					// having loaded.
					NITGEN.SDK.NBioBSP.NBioAPI.Export exp = new NITGEN.SDK.NBioBSP.NBioAPI.Export(Device);
					// Turns the INCITS 378 minutiae into an SDK handle marked for verification.
					exp.FDxToNBioBSP(inbase64,NITGEN.SDK.NBioBSP.NBioAPI.Type.MINCONV_DATA_TYPE.INCITS_378, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PURPOSE.VERIFY, out hFIR) ;
					// Pulls a standard-format FIR out of the handle so VerifyMatch can compare it
					// with a capture.
					Device.GetFIRFromHandle(hFIR, out gBase_Value_ToCompare, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_FORMAT.STANDARD);

				}catch (Exception ex){
					gBase_Value_ToCompare = null;
					// Shows the message and then the stack trace in two separate dialogs.
					System.Windows.Forms.MessageBox.Show(ex.Message);
					System.Windows.Forms.MessageBox.Show(ex.StackTrace);
				}
			}
		}



		private System.Windows.Forms.PictureBox pictbox;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btn_Confirm;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblResult;
		private System.Windows.Forms.Timer blink;
		private System.ComponentModel.IContainer components;
		public FingerMatcher(){
			this.InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		///Required method for Designer support - do not modify 
		///the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictbox = new System.Windows.Forms.PictureBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.btn_Confirm = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.lblResult = new System.Windows.Forms.Label();
			this.blink = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictbox)).BeginInit();
			this.SuspendLayout();
			// 
			// pictbox
			// 
			this.pictbox.BackColor = System.Drawing.Color.White;
			this.pictbox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictbox.Location = new System.Drawing.Point(3, 3);
			this.pictbox.Name = "pictbox";
			this.pictbox.Size = new System.Drawing.Size(97, 131);
			this.pictbox.TabIndex = 5;
			this.pictbox.TabStop = false;
			// 
			// lblStatus
			// 
			this.lblStatus.ForeColor = System.Drawing.Color.Blue;
			this.lblStatus.Location = new System.Drawing.Point(0, 137);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(326, 19);
			this.lblStatus.TabIndex = 4;
			this.lblStatus.Text = "Clique em capturar.";
			this.lblStatus.Click += new System.EventHandler(this.lblStatus_Click);
			// 
			// btn_Confirm
			// 
			this.btn_Confirm.Location = new System.Drawing.Point(109, 3);
			this.btn_Confirm.Name = "btn_Confirm";
			this.btn_Confirm.Size = new System.Drawing.Size(75, 23);
			this.btn_Confirm.TabIndex = 3;
			this.btn_Confirm.Text = "Conferir";
			this.btn_Confirm.UseVisualStyleBackColor = true;
			this.btn_Confirm.Click += new System.EventHandler(this.btn_Confirm_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(106, 38);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Resultado:";
			// 
			// lblResult
			// 
			this.lblResult.Location = new System.Drawing.Point(174, 39);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(113, 55);
			this.lblResult.TabIndex = 6;
			// 
			// blink
			// 
			this.blink.Interval = 500;
			this.blink.Tick += new System.EventHandler(this.blink_Tick);
			// 
			// FingerMatcher
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblResult);
			this.Controls.Add(this.pictbox);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.btn_Confirm);
			this.Name = "FingerMatcher";
			this.Size = new System.Drawing.Size(352, 191);
			this.Load += new System.EventHandler(this.FingerMatcher_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictbox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		private void FingerMatcher_Load(object sender, System.EventArgs e){
			try{
				Device = new NITGEN.SDK.NBioBSP.NBioAPI();
				DeviceOptions = new NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_OPTION();
				//--------------------------------------------------------------
				short[] devices = null;
				uint pCount;
				// pCount receives the number of attached readers.
				Device.EnumerateDevice(out pCount, out devices);
				//--------------------------------------------------------------
				if(pCount == 0 ) {
					// With no reader the button is disabled, so no capture can be started.
					pictbox.Enabled = false;
					btn_Confirm.Enabled = false;
					lblStatus.Text = "Leitor não conectado";
				}
			}catch(Exception ex){
				//--------------------------------------------------------------
				pictbox.Enabled = false;
				btn_Confirm.Enabled = false;
				lblStatus.Text = "Erro de acesso ao leitor.";
				// Keeps the exception text so lblStatus_Click can show it when the status label is
				// clicked.
				lblStatus.Tag = ex.Message;
				//--------------------------------------------------------------
			}
		}

		private void lblStatus_Click(object sender, System.EventArgs e) {
			if (lblStatus.Tag == null) return;
			System.Windows.Forms.MessageBox.Show(lblStatus.Tag.ToString());
		}

		private void blink_Tick(object sender, System.EventArgs e) {
			// Fires every 500 ms while a capture runs, making the status text blink until
			// MyFinishCallback stops the timer.
			lblStatus.Visible = !lblStatus.Visible;
		}

		//Confere digitais anteriormente gravadas.
		private void btn_Confirm_Click(object sender, System.EventArgs e){
			this.ResetCaptures();
			// The button stays disabled while StartCapture blocks on the reader, then is
			// re-enabled.
			this.btn_Confirm.Enabled = false;
			StartCapture() ;
			this.btn_Confirm.Enabled = true;
		}

		private void ResetCaptures() {
			this.CapturedFirs  = new NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR();
			this.gResult = null;
			this.lblResult.Text = "";
			// Repaints at once because the UI thread is about to be busy with the capture.
			this.lblResult.Refresh();
		}

		private void SetDeviceOptions(){
			//--------------------------------------------------------------
			// 모니터 화면에 디스플레이될 손가락 이미지의 핸들 지정 
			DeviceOptions.FingerWnd	=  (uint) pictbox.Handle.ToInt32();
			
			// 모니터 화면에 디스플레이될 손가락 이미지의 표현 방식 지정
			DeviceOptions.WindowStyle = (uint)NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_STYLE.INVISIBLE ;
			// 캡처 진행 상황을 알려주는 콜백(callback) 함수 초기화
			DeviceOptions.CaptureCallBackInfo = new NITGEN.SDK.NBioBSP.NBioAPI.Type.CALLBACK_INFO_0() ;
			DeviceOptions.CaptureCallBackInfo.CallBackFunction = new NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_0( MyCaptureCallback )  ;		
			
			// 캡처 결과를 알려주는 콜백(callback) 함수 초기화
			DeviceOptions.FinishCallBackInfo = new NITGEN.SDK.NBioBSP.NBioAPI.Type.CALLBACK_INFO_1() ;
			DeviceOptions.FinishCallBackInfo.CallBackFunction = new NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_1( MyFinishCallback )  ;		
			//--------------------------------------------------------------
		}
		public uint MyCaptureCallback( ref NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_PARAM_0 cbParam0, IntPtr userParam ) {
			// Progress callback; returns NONE without touching any state.
			return NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE ;
		}		
		public uint MyFinishCallback( ref NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_PARAM_1 cbParam1, IntPtr userParam ) {
			// 캡처 스레드가 종료되었으므로 캡처 종료 메시지 출력
			lblStatus.Text = cbParam1.Result.ToString();
			if(cbParam1.Result == NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE) {
				lblStatus.Text = "Impressão capturada com sucesso.";
				blink.Enabled = false;
			} else {
				lblStatus.Text = "Falha na captura";
				blink.Enabled = false;
			}
			return NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE ;
		}
		private void StartCapture() {
			this.SetDeviceOptions();
			lblResult.Text = "";
			lblStatus.Text = "Coloque o dedo no sensor";
			lblStatus.Refresh();
			pictbox.Refresh();
			blink.Enabled = true;
			NITGEN.SDK.NBioBSP.NBioAPI.Type.HFIR captureFir;
			// The reader is opened for this capture only and closed right after it.
			this.Device.OpenDevice(NITGEN.SDK.NBioBSP.NBioAPI.Type.DEVICE_ID.AUTO);
			Device.Capture(out captureFir, -1, this.DeviceOptions);
			Device.CloseDevice(NITGEN.SDK.NBioBSP.NBioAPI.Type.DEVICE_ID.AUTO);

			// A null handle counts as a failed capture; CapturedFirs keeps the empty FIR from
			// ResetCaptures and no match is run.
			if( captureFir == null ){
				lblStatus.Text = "Falha na captura.";
			}else{
				NITGEN.SDK.NBioBSP.NBioAPI.Export exp = new NITGEN.SDK.NBioBSP.NBioAPI.Export(Device);
				Device.GetFIRFromHandle(captureFir, out CapturedFirs, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_FORMAT.STANDARD);
				
				// Compares the new capture against gBase_Value_ToCompare.
				if(this.FingersMatch){
					lblResult.Text = "Digitais combinam.";
					lblResult.ForeColor = System.Drawing.Color.Green;
					NITGEN.SDK.NBioBSP.NBioAPI.Export.EXPORT_DATA expData;
					exp.NBioBSPToFDx(CapturedFirs, out expData, NITGEN.SDK.NBioBSP.NBioAPI.Type.MINCONV_DATA_TYPE.INCITS_378);
					// Only the first template of the first finger is kept as the result.
					gResult = expData.FingerData[0].Template[0].Data;
				}else{
					// Clears gResult so Valor returns an empty string after a mismatch.
					this.ResetCaptures();
					lblResult.Text = "Digitais não combinam.";
					lblResult.ForeColor = System.Drawing.Color.Red;
				}
			}
			lblResult.Refresh();
		}

		public bool FingersMatch{
			get{
				// False when there is no capture to compare.
				if (this.CapturedFirs == null) return false;


				bool bStatus = false;
				NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PAYLOAD Payload = new NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PAYLOAD() ;
				// Payload is passed empty; the comparison outcome is written into bStatus.
				Device.VerifyMatch( this.CapturedFirs, this.gBase_Value_ToCompare, out bStatus, Payload );
				return bStatus;
				
			}
		}
	}

}
