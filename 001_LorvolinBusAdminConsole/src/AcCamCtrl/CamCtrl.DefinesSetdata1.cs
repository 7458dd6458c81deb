/*
 * Declares the enums used by the device-control class and implements several of its helpers. Two
 * Setdata1 methods scan a settings text for the keys in a lookup table and turn each value found
 * into a name=value pair, using a parallel parameter table for the name. When any pair is found,
 * they append one get_camdetail request and two image_adjust requests to the caller's parallel
 * method, name and parameter arrays. The other members test whether one rectangle lies inside a
 * horizontally narrowed area, fetch the device status over HTTP(S) with the instance's port and
 * admin credentials, and classify a system-log response by its entry count. The int-returning
 * methods report an encoded result code and write elapsed time to debug output.
 */
namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Net;
	using System.Windows.Forms;
	using Lorvolin.Bus.AdminConsole.AcCommon;
	using Lorvolin.Bus.AdminConsole.AcProtocol;
	using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

	/// <summary>デバイス制御(共通部分)クラス
	/// </summary>
	///
	public partial class CamCtrl : DeviceCtrl
	{
		#region flags, enums

		/// <summary>外部設定ファイル取り込みタイプ
		/// </summary>
		///
		public enum MergeFlags : long
		{
			/// <summary>ダミー
			/// </summary>
			///
			Dummy = 0,

			/// <summary>マルチキャストアドレス
			/// </summary>
			///
			MultiCastAddr = (1 << 0),
		}

		/// <summary>ポート制御フラグ
		/// </summary>
		///
		protected enum PortControl
		{
			/// <summary>ポートクローズ
			/// </summary>
			///
			Close = 0x00,

			/// <summary>ポートオープン
			/// </summary>
			///
			Open,
		}

		/// <summary>アップロード時の制御単位
		/// </summary>
		///
		public enum UploadGroupType : long
		{
			/// <summary>ダミー
			/// </summary>
			///
			Dummy = 0,

			/// <summary>回線速度(DECT)
			/// </summary>
			///
			LineSpeed = (1 << 0),

			/// <summary>SDメモリー
			/// </summary>
			SdMemory = (1 << 1),

			/// <summary>カメラタイトル
			/// </summary>
			///
			Title = (1 << 2),

			/// <summary>画像制御
			/// </summary>
			///
			ImageCaptureMode = (1 << 4),

			/// <summary>基本(回線速度 + カメラタイトル + 画像制御)
			/// </summary>
			///
			Basic = LineSpeed | Title | ImageCaptureMode,

			/// <summary>アラーム指定領域
			/// </summary>
			///
			AlarmVmd = ImageCaptureMode,

			/// <summary>アラーム
			/// </summary>
			///
			Alarm = ImageCaptureMode,

			/// <summary>画像共通設定
			/// </summary>
			///
			ImageCommon = (1 << 8),

			/// <summary>Ｊｐｅｇ画像
			/// </summary>
			///
			Jpeg = (1 << 12),

			/// <summary>Ｍｐｅｇ４／Ｈ．２６４画像
			/// </summary>
			///
			Mpeg = (1 << 16),

			/// <summary>音声
			/// </summary>
			///
			Audio = (1 << 20),

			/// <summary>日時
			/// </summary>
			///
			DateTime = (1 << 24),

			/// <summary>カメラ操作者
			/// </summary>
			///
			User = (1 << 28),

			/// <summary>すべて
			/// </summary>
			///
			All = -1,
		}

		/// <summary>CGI名テーブル(m_CgiNameTable)のキー
		/// </summary>
		protected enum eCgiKinds : int
		{
			/// <summary>
			/// Members take implicit values from 0 in declaration order (Network is 0, PlAppLcmdSet
			/// is 20), so their order matters as table keys: inserting or reordering a member
			/// changes the key of every member after it.
			/// </summary>
			Network,
			Alarm,
			Notice,
			JpegBasic,
			JpegMode,
			MpegMode,
			MpegRtspMode,
			MpegTransmit,
			MpegUnicast,
			Audio,
			JpegAlarm,
			VmdArea,
			VmdNotice,
			SdMem,
			DateTime,
			CopyCamInfo,
			User,
			EasyIp,
			ImageMode,
			PlAppLcmd,
			PlAppLcmdSet,
		}

		/// <summary>CGIの種類 (レベル10以下で使用)
		/// </summary>
		///
		public enum eCGIKinds : int
		{
			/// <summary>回線速度
			/// </summary>
			///
			CamCgiLineSpeed = 0,

			/// <summary>アラーム
			/// </summary>
			///
			CamCgiAlm,

			/// <summary>アラーム通知
			/// </summary>
			///
			CamCgiAlmNotice,

			/// <summary>カメラタイトル
			/// </summary>
			///
			CamCgiTitle,

			/// <summary>画像設定共通
			/// </summary>
			///
			CamCgiImgCommon,

			/// <summary>Ｊｐｅｇ設定
			/// </summary>
			///
			CamCgiJpeg,

			/// <summary>Ｍｐｅｇ設定RTSP
			/// </summary>
			///
			CamCgiMpegRtsp,

			/// <summary>Ｍｐｅｇ設定VIDEOENCODING FORMAT
			/// </summary>
			///
			CamCgiMpegVideoEncodingFormat,

			/// <summary>Ｍｐｅｇ設定
			/// </summary>
			///
			CamCgiMpeg,

			/// <summary>Ｍｐｅｇ設定2(特定のモデルのみ使用、HD以外)
			/// </summary>
			///
			CamCgiMpeg2,

			/// <summary>音声設定
			/// </summary>
			///
			CamCgiAudio,

			/// <summary>ＶＭＤアラーム
			/// </summary>
			///
			CamCgiVmdAlarm,

			/// <summary>ＶＭＤエリア設定
			/// </summary>
			///
			CamCgiVmdArea,

			/// <summary>ＶＭＤ付加情報
			/// </summary>
			///
			CamCgiVmdAddInfo,

			/// <summary>ＳＤ設定
			/// </summary>
			///
			CamCgiSD,

			/// <summary>ＮＴＰ設定
			/// </summary>
			///
			CamCgiNTP,

			/// <summary>日時
			/// </summary>
			///
			CamCgiDate,

			/// <summary>管理者設定
			/// </summary>
			///
			CamCgiUser,

			/// <summary>IPイージー
			/// </summary>
			///
			CamCgiIpEasyValidTime,

			/// <summary>画像制御(JPEG/MPEG4画像作成/転送設定制御)
			/// </summary>
			///
			CamCgiImageCaptureMode,

			/// <summary>FTPポート開設
			/// </summary>
			///
			CamCgiOpenClosePortFtp,

			/// <summary>Telnetポート開設
			/// </summary>
			///
			CamCgiOpenClosePortTelnet,
		}

		/// <summary>カメラパラメータの種類 (レベル10以下で使用)
		/// </summary>
		///
		public enum eCamParamKinds : int
		{
			/// <summary>回線速度
			/// </summary>
			///
			CamParmNetworkLineSpeed = 0,

			/// <summary>回線速度(帯域)
			/// </summary>
			///
			CamParmNetworkBandwidth,

			/// <summary>アラーム
			/// </summary>
			///
			CamParmAlmEnable,

			/// <summary>アラームポート番号(送出)
			/// </summary>
			///
			CamParmAlmPortNo,

			/// <summary>再送回数
			/// </summary>
			///
			CamParmAlmRetry,

			/// <summary>通知先アドレス
			/// </summary>
			///
			CamParmAlmNoticeAddr,

			/// <summary>アラーム通知(アラーム通知 有効/無効)
			/// </summary>
			///
			CamParmAlmNoticeEnable,

			/// <summary>アラーム通知(セルフアドレス設定 有効/無効)
			/// </summary>
			///
			CamParmAlmNoticeSelfEnable,

			/// <summary>カメラタイトル
			/// </summary>
			///
			CamParmCamTitle,

			/// <summary>簡易レコーダー件数
			/// </summary>
			///
			CamParmImgCmnMaxImageSize,

			/// <summary>Ｊｐｅｇ画像作成／転送制御
			/// </summary>
			///
			CamParmJpegImageCaptureMode,

			/// <summary>Ｊｐｅｇ時間間隔
			/// </summary>
			///
			CamParmJpegInterval,

			/// <summary>Ｊｐｅｇ解像度
			/// </summary>
			///
			CamParmJpegResolution,

			/// <summary>Ｊｐｅｇ画質
			/// </summary>
			///
			CamParmJpegQuality,

			/// <summary>Mpeg VideoEncoding FormatH264/MPEG4/MJPEG
			/// </summary>
			///
			CamParmMpegVideoEncodingFormat,

			/// <summary>Ｍｐｅｇ転送制御 RTSP 
			/// </summary>
			///
			CamParmMpegRtspMode,

			/// <summary>Ｍｐｅｇ転送制御2 RTSP' 
			/// </summary>
			///
			CamParmMpegRtspMode2,

			/// <summary>Ｍｐｅｇ転送制御 RTSP Port No
			/// </summary>
			///
			CamParmMpegRtspPort,

			/// <summary>Ｍｐｅｇ転送制御
			/// </summary>
			///
			CamParmMpegTransmit,

			/// <summary>Ｍｐｅｇ回線速度
			/// </summary>
			///
			CamParmMpegBandwidth,

			/// <summary>Ｍｐｅｇ転送優先度
			/// </summary>
			///
			CamParmMpegTransmissionPriority,

			/// <summary>Ｍｐｅｇフレームレート
			/// </summary>
			///
			CamParmMpegFrameRate,

			/// <summary>Ｍｐｅｇ解像度
			/// </summary>
			///
			CamParmMpegResolution,

			/// <summary>Ｍｐｅｇ画質
			/// </summary>
			///
			CamParmMpegQuality,

			/// <summary>Ｍｐｅｇ常時フレーム
			/// </summary>
			///
			CamParmMpegIvop,

			/// <summary>Ｍｐｅｇ配信種別
			/// </summary>
			///
			CamParmMpegDeliveryType,

			/// <summary>Ｍｐｅｇユニキャスト配信時前回待受ポート（画像）番号
			/// </summary>
			///
			CamParmMpegUnicastImagePort,

			/// <summary>Ｍｐｅｇユニキャスト配信時前回待受ポート（音声）番号
			/// </summary>
			///
			CamParmMpegUnicastAudioPort,

			/// <summary>Ｍｐｅｇマルチキャスト配信時マルチキャストアドレス
			/// </summary>
			///
			CamParmMpegMulticastAddr,

			/// <summary>Ｍｐｅｇマルチキャスト時ポート番号
			/// </summary>
			///
			CamParmMpegMulticastPort,

			/// <summary>Ｍｐｅｇマルチキャスト配信時有効TTL値
			/// </summary>
			///
			CamParmMpegMulticastTtl,

			/// <summary>音声転送制御
			/// </summary>
			///
			CamParmAudioMode,

			/// <summary>音声回線速度
			/// </summary>
			///
			CamParmAudioBitrate,

			/// <summary>音声感度
			/// </summary>
			///
			CamParmAudioSens,

			/// <summary>音声転送時間
			/// </summary>
			///
			CamParmAudioInterval,

			/// <summary>ＶＭＤアラーム
			/// </summary>
			///
			CamParmVmdAlarm,

			/// <summary>ＶＭＤカメラアラーム
			/// </summary>
			///
			CamParmVmdCamSiteAlarm,

			/// <summary>ＶＭＤエリア左上Ｘ座標
			/// </summary>
			///
			CamParmVmdAreaUlx,

			/// <summary>ＶＭＤエリア左上Ｙ座標
			/// </summary>
			///
			CamParmVmdAreaUly,

			/// <summary>ＶＭＤエリアやや右下Ｘ座標
			/// </summary>
			///
			CamParmVmdAreaBrx,

			/// <summary>ＶＭＤエリアやや右下Ｙ座標
			/// </summary>
			///
			CamParmVmdAreaBry,

			/// <summary>ＶＭＤエリア有効・無効設定
			/// </summary>
			///
			CamParmVmdState,

			/// <summary>ＶＭＤアラーム種類
			/// </summary>
			///
			CamParmVmdKind,

			/// <summary>ＶＭＤエリア感度
			/// </summary>
			///
			CamParmVmdDetectSensitive,

			/// <summary>ＶＭＤ付加情報
			/// </summary>
			///
			CamParmVmdAddInfo,

			/// <summary>ＶＭＤ通知種別
			/// </summary>
			///
			CamParmVmdNoticeType,

			/// <summary>ＳＤメモリー制御
			/// </summary>
			///
			CamParmSdMemEnable,

			/// <summary>ＳＤメモリー空き容量アラート閾値
			/// </summary>
			///
			CamParmSdMemRemainNotice,

			/// <summary>ＮＴＰサーバアドレス
			/// </summary>
			///
			CamParmDateNtpSvrAddr,

			/// <summary>ＮＴＰポーリング時間
			/// </summary>
			///
			CamParmDateNtpPollingTime,

			/// <summary>ＮＴＰタイムゾーン設定
			/// </summary>
			///
			CamParmDateTimeZone,

			/// <summary>時刻調整値
			/// </summary>
			///
			CamParmDateAdjustTime,

			/// <summary>ＮＴＰポート番号
			/// </summary>
			///
			CamParmDateNtpPortNo,

			/// <summary>ＮＴＰ時刻表示書式
			/// </summary>
			///
			CamParmDateFmtTime,

			/// <summary>ＮＴＰ日付表示書式
			/// </summary>
			///
			CamParmDateFmtDate,

			/// <summary>管理者名
			/// </summary>
			///
			CamParmUserAdminName,

			/// <summary>管理者パスワード
			/// </summary>
			///
			CamParmUserAdminPassword,

			/// <summary>管理者パスワード（確認入力）
			/// </summary>
			///
			CamParmUserAdminRepassword,

			/// <summary>アクセスレベル
			/// </summary>
			///
			CamParmUserAccessLevel,

			/// <summary>IPイージー有効時間
			/// </summary>
			///
			CamParmBasicIpEasyValidTime,

			/// <summary>項目数(ダミー)
			/// </summary>
			///
			KindCnt,
		}

		#region 内部定義


		/// <summary>通信種別
		/// </summary>
		///
		protected enum eCommTyps
		{
			/// <summary>送信
			/// </summary>
			///
			Send = 0,

			/// <summary>受信
			/// </summary>
			///
			Recv,
		}

		/// <summary>ファームアップ時の初期化種別
		/// </summary>
		///
		public enum eFirmUpdateMode : int
		{
			/// <summary>初期化なし
			/// </summary>
			///
			NoInit = 0,

			/// <summary>初期化あり
			/// </summary>
			///
			Init,
		}

		/// <summary>様々な状況下での最大値
		/// </summary>
		///
		public enum eMaxValue : int
		{
			/// <summary>処理なしの場合
			/// </summary>
			/// 
			Dummy = 0,

			// 通信
			/// <summary>タイムアウト (ミリ秒)
			/// </summary>
			/// 
			DefaultTimeout = 60 * 1000,

			/// <summary>現在状況取得失敗時のリトライ回数
			/// </summary>
			/// 
			RetryCntGetinfo = 5,

			/// <summary>現在状況取得失敗時のリトライ間隔 (ミリ秒)
			/// </summary>
			/// 
			RetryIntervalGetinfo = (10 * 1000),

			/// <summary>初期化開始コマンド送信〜現在状況取得成立までのリトライ間隔 (ミリ秒)
			/// </summary>
			/// 
			RetryIntervalInitial = (5 * 1000),

			/// <summary>ファーム更新後の再起動までの移行時間 (ミリ秒)
			/// </summary>
			/// 
			WaitRebootAfterUpdateFirm = (10 * 1000),

			/// <summary>共通処理応答拒否時のリトライ間隔 (ミリ秒)
			/// </summary>
			/// 
			RetryIntervalUploadCgi = (1000),

			/// <summary>共通処理応答拒否時のリトライ回数
			/// </summary>
			/// 
			RetryCntUploadCgi = 10,

			/// <summary>現在状況取得機種判定失敗時のリトライ回数
			/// </summary>
			/// 
			RetryCntGetinfoCheckModel = 3,

			/// <summary>現在状況取得機種判定失敗時のリトライ間隔 (ミリ秒)
			/// </summary>
			/// 
			RetryIntervalGetinfoCheckModel = (1000),

			/// <summary>ファームファイル送信完了のタイムアウト (ミリ秒)
			/// </summary>
			/// 
			SendTimeoutFirmFile = (360 * 1000),

			/// <summary>IPアドレス変更設定後待ち (秒)
			/// </summary>
			/// 
			WaitTimeAfterChangeIPAddress = 90,
		}

		#endregion

		#endregion

		#region メソッド

		#region Setdata1 Methods
		/// <summary>Setdata1パラメータの切り出し　SW316L Lv.18
		/// </summary>
		/// <param name="strSetData"></param>
		/// <param name="iCGIhttpMethod"></param>
		/// <param name="strCGIName"></param>
		/// <param name="strCGIParm"></param>
		/// <returns></returns>
		protected int Setdata1ParamToUploadSW316Lv18(string strSetData,
													 ref int[] iCGIhttpMethod,
													 ref String[] strCGIName,
													 ref String[] strCGIParm)
		{
			int dRet = 0;

			// Set to 1 only when the FOG block is appended; the ref arrays are replaced only if it
			// is non-zero.
			Int32 iHitCnt = 0;
			int iHitPos = 0;
			int iSetPos = 0;
			int iDataLen = 0;
			string strWorkTrgt;
			string strWorkData;

			// Collects name=value pairs for the image_adjust requests, while the other three lists
			// rebuild the caller's parallel arrays with the new entries added at the end.
			List<String> lstCGIPara = new List<string>();
			List<Int32> lstMethod = new List<int>();
			List<String> lstCGIName = new List<string>();
			List<String> lstCGIParam = new List<string>();

			// Start time for the elapsed-seconds debug line written in finally.
			DateTime now = DateTime.Now;

			try
			{
				// 本メソッドでは結果終了コードを見ない
				for (int i = 0; i < iCGIhttpMethod.Length; i++)
				{
					// Copies the caller's entries first so they keep their positions ahead of the
					// appended ones; strCGIName and strCGIParm need at least as many elements as
					// iCGIhttpMethod, or indexing throws and the general catch returns 5005/5002.
					lstMethod.Add(iCGIhttpMethod[i]);
					lstCGIName.Add(strCGIName[i]);
					lstCGIParam.Add(strCGIParm[i]);
				}

				//追加パラメータの切り出し
				for (int j = 0; j < SET_FOG_316L_TBL.Length; j++)
				{
					// Reset for each table key, because every key is searched from the start of
					// the text.
					iHitPos = 0;
					iSetPos = 0;
					iDataLen = 0;

					// The "FOG," key counts only where it begins a line, so a hit in the middle of
					// a line is skipped and the search goes on; every other key is taken at its
					// first occurrence anywhere.
					if (SET_FOG_316L_TBL[j] == "FOG,")
					{
						//SET情報内FOG補正情報取り出し　
						for (;;)
						{
							// Keeps the start index passed to IndexOf within the string length,
							// which IndexOf requires.
							if (iHitPos > strSetData.Length)
							{
								break;
							}

							iHitPos = strSetData.IndexOf(SET_FOG_316L_TBL[j], iHitPos);
							if (iHitPos < 0)
							{
								break;
							}

							// Reads the character just before the hit to tell whether the hit
							// starts a line; a hit at the start of the text does.
							strWorkTrgt = (0 == iHitPos) ? "\n" : strSetData.Substring(iHitPos - 1, 1);
							if (strWorkTrgt == "\n")
							{
								// The value begins one character after the key and ends two
								// characters before the next newline; for the line FOG,"on"\r\n at
								// position 0, iSetPos is 5 and the newline is at 9, so iDataLen is
								// 9-2-5 = 2 and the value is on.
								iSetPos = iHitPos + SET_FOG_316L_TBL[j].Length + 1;
								// If no newline follows, IndexOf gives -1, iDataLen goes negative
								// and Substring throws, which the general catch turns into
								// 5005/5002.
								iDataLen = strSetData.IndexOf("\n", iSetPos) - 2 - iSetPos;
								strWorkData = strSetData.Substring(iSetPos, iDataLen);

								// SET_FOG_PARAM_316L_TBL is read with the same index j, so it must
								// line up entry for entry with SET_FOG_316L_TBL.
								lstCGIPara.Add(String.Format("{0}={1}", SET_FOG_PARAM_316L_TBL[j], strWorkData));
								// Only the first line-start occurrence is used.
								break;
							}
							else
							{
								// Moves one past a mid-line hit so the next IndexOf finds a later
								// occurrence rather than the same one.
								iHitPos += 1;
							}
						}
					}
					else
					{
						// Other keys are taken at their first occurrence with no line-start check,
						// and nothing is added when a key is missing.
						iHitPos = strSetData.IndexOf(SET_FOG_316L_TBL[j], 0);
						if (iHitPos >= 0)
						{
							// Here the value starts two characters after the key; for example, a
							// key of length 3 found at 10 gives iSetPos 15.
							iSetPos = iHitPos + SET_FOG_316L_TBL[j].Length + 2;

							iDataLen = strSetData.IndexOf("\n", iSetPos) - 2 - iSetPos;
							// Without a following newline the value instead runs up to the next
							// double quote; if there is none either, the length stays negative and
							// Substring throws.
							if (iDataLen < 0)
							{
								iDataLen = strSetData.IndexOf("\"", iSetPos) - iSetPos;
							}

							strWorkData = strSetData.Substring(iSetPos, iDataLen);
							lstCGIPara.Add(String.Format("{0}={1}", SET_FOG_PARAM_316L_TBL[j], strWorkData));
						}
					}
				}
				#region FOG
				// Appends three requests with method code 1: get_camdetail with picture=detail,
				// then image_adjust twice, both carrying the same combined parameter string.
				if (lstCGIPara.Count > 0)
				{
					iHitCnt += 1;
					lstMethod.Add(1);
					lstCGIName.Add(String.Format("/cgi-bin/get_camdetail"));

					lstCGIParam.Add(String.Format("picture=detail"));

					lstMethod.Add(1);
					lstCGIName.Add(String.Format("/cgi-bin/image_adjust"));

					lstCGIParam.Add(CamCtrl.CombainCGIParms(lstCGIPara));

					lstMethod.Add(1);
					lstCGIName.Add(String.Format("/cgi-bin/image_adjust"));

					lstCGIParam.Add(CamCtrl.CombainCGIParms(lstCGIPara));
					lstCGIPara.Clear();
				}
				#endregion

				#region 外部設定ファイルの取り出し
				// When no key was found the caller's arrays are left as they were, the same array
				// objects; otherwise each ref argument is given a new, longer array.
				if (iHitCnt > 0)
				{
					iCGIhttpMethod = lstMethod.ToArray();
					strCGIName = lstCGIName.ToArray();
					strCGIParm = lstCGIParam.ToArray();
				}
				#endregion

				//成功の場合
				dRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
			}
			catch (AdminConsole.AcCommon.AdminConsoleException axe)
			{
				// An AdminConsoleException already carries an encoded result code, which is
				// returned as is after logging.
				WriteAppLog(axe);

				dRet = axe.ErrorCode;
			}
			catch (Exception ax)
			{
				WriteAppLog(ax);

				// Any other exception, including index and Substring errors from the parsing
				// above, becomes the fixed pair 5005/5002.
				dRet = DeviceCtrl.MakeDllRetCode(5005, 5002);
			}
			finally
			{
				string result;
				// Runs on success and failure alike, logging elapsed seconds with OK or NG
				// according to IsSuccess on the final code.
				if (true == DeviceCtrl.IsSuccess(dRet))
				{
					result = "OK";
				}
				else
				{
					result = "NG";
				}
				TimeSpan timeSpan = DateTime.Now - now;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", timeSpan.TotalSeconds, result));
			}

			return dRet;
		}

		/// <summary>Setdata1パラメータの切り出し　HLC
		/// </summary>
		/// <param name="strSetData"></param>
		/// <param name="iCGIhttpMethod"></param>
		/// <param name="strCGIName"></param>
		/// <param name="strCGIParm"></param>
		/// <returns></returns>
		protected int Setdata1ParamToUploadHlc(string strSetData,
											   ref int[] iCGIhttpMethod,
											   ref String[] strCGIName,
											   ref String[] strCGIParm)
		{
			// Same parsing and request building as Setdata1ParamToUploadSW316Lv18, but driven by
			// SET_HLC_TBL and SET_HLC_PARAM_TBL, with "HLC," as the key that must start a line.
			int dRet = 0;

			Int32 iHitCnt = 0;
			int iHitPos = 0;
			int iSetPos = 0;
			int iDataLen = 0;
			string strWorkTrgt;
			string strWorkData;

			List<String> lstCGIPara = new List<string>();
			List<Int32> lstMethod = new List<int>();
			List<String> lstCGIName = new List<string>();
			List<String> lstCGIParam = new List<string>();

			DateTime now = DateTime.Now;

			try
			{
				// 本メソッドでは結果終了コードを見ない
				for (int i = 0; i < iCGIhttpMethod.Length; i++)
				{
					lstMethod.Add(iCGIhttpMethod[i]);
					lstCGIName.Add(strCGIName[i]);
					lstCGIParam.Add(strCGIParm[i]);
				}

				//追加パラメータの切り出し
				for (int j = 0; j < SET_HLC_TBL.Length; j++)
				{
					iHitPos = 0;
					iSetPos = 0;
					iDataLen = 0;

					// As in the FOG case, only the "HLC," entry is matched at a line start; its
					// value skips one character after the key and drops two before the newline.
					if (SET_HLC_TBL[j] == "HLC,")
					{
						//SET情報内HLC補正情報取り出し　
						for (;;)
						{
							if (iHitPos > strSetData.Length)
							{
								break;
							}

							iHitPos = strSetData.IndexOf(SET_HLC_TBL[j], iHitPos);
							if (iHitPos < 0)
							{
								break;
							}

							strWorkTrgt = (0 == iHitPos) ? "\n" : strSetData.Substring(iHitPos - 1, 1);
							if (strWorkTrgt == "\n")
							{
								iSetPos = iHitPos + SET_HLC_TBL[j].Length + 1;
								iDataLen = strSetData.IndexOf("\n", iSetPos) - 2 - iSetPos;
								strWorkData = strSetData.Substring(iSetPos, iDataLen);

								lstCGIPara.Add(String.Format("{0}={1}", SET_HLC_PARAM_TBL[j], strWorkData));
								break;
							}
							else
							{
								iHitPos += 1;
							}
						}
					}
					else
					{
						iHitPos = strSetData.IndexOf(SET_HLC_TBL[j], 0);
						if (iHitPos >= 0)
						{
							iSetPos = iHitPos + SET_HLC_TBL[j].Length + 2;

							iDataLen = strSetData.IndexOf("\n", iSetPos) - 2 - iSetPos;
							if (iDataLen < 0)
							{
								// With no newline after the value, the length falls back to the
								// next double quote; SET_HLC_PARAM_TBL must line up index for
								// index with SET_HLC_TBL.
								iDataLen = strSetData.IndexOf("\"", iSetPos) - iSetPos;
							}

							strWorkData = strSetData.Substring(iSetPos, iDataLen);
							lstCGIPara.Add(String.Format("{0}={1}", SET_HLC_PARAM_TBL[j], strWorkData));
						}
					}
				}

				#region HLC
				// Adds get_camdetail, then two identical image_adjust requests, only when at least
				// one HLC key was found.
				if (lstCGIPara.Count > 0)
				{
					iHitCnt += 1;
					lstMethod.Add(1);
					lstCGIName.Add(String.Format("/cgi-bin/get_camdetail"));

					lstCGIParam.Add(String.Format("picture=detail"));

					lstMethod.Add(1);
					lstCGIName.Add(String.Format("/cgi-bin/image_adjust"));

					lstCGIParam.Add(CamCtrl.CombainCGIParms(lstCGIPara));

					lstMethod.Add(1);
					lstCGIName.Add(String.Format("/cgi-bin/image_adjust"));

					lstCGIParam.Add(CamCtrl.CombainCGIParms(lstCGIPara));
					lstCGIPara.Clear();
				}
				#endregion

				#region 外部設定ファイルの取り出し
				// Replaces the caller's arrays only when the HLC block was added.
				if (iHitCnt > 0)
				{
					iCGIhttpMethod = lstMethod.ToArray();
					strCGIName = lstCGIName.ToArray();
					strCGIParm = lstCGIParam.ToArray();
				}
				#endregion

				//成功の場合
				dRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
			}
			catch (AdminConsole.AcCommon.AdminConsoleException axe)
			{
				WriteAppLog(axe);

				dRet = axe.ErrorCode;
			}
			catch (Exception ax)
			{
				WriteAppLog(ax);

				// Unexpected exceptions map to the same 5005/5002 pair as the FOG method, so the
				// code alone does not tell the two apart.
				dRet = DeviceCtrl.MakeDllRetCode(5005, 5002);
			}
			finally
			{
				string result;
				if (true == DeviceCtrl.IsSuccess(dRet))
				{
					result = "OK";
				}
				else
				{
					result = "NG";
				}
				TimeSpan timeSpan = DateTime.Now - now;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", timeSpan.TotalSeconds, result));
			}

			return dRet;
		}
		#endregion

		/// <summary> FTP情報の取得
		/// </summary>
		protected virtual void SetFTPInfo()
		{

		}

		#region create mode file (create file to SDCARD or PC)
		/// <summary>合計時間
		/// </summary>
		///
		protected string GetTimeSpanString(string startTime, string endTime)
		{
			// GetTimeSpan works out the span between the two time strings; the double is then
			// formatted with the current culture's ToString, so the decimal separator follows the
			// machine settings.
			double spanTime = GetTimeSpan(startTime, endTime);

			return spanTime.ToString();
		}
		#endregion

		#region エリアチェック
		/// <summary>指定したバーコード読取エリアのチェック（Ａの中にＢがあるか）
		/// </summary>
		protected static bool IsInAreaA(String areaLpoint, String areaRpoint, String plateLpoint, String plateRpoint, double rateX)
		{

			// Any empty or null point string gives false; each point is expected as "x,y", and a
			// missing part or unparsable number throws out of this method, since nothing here
			// catches it.
			if (!string.IsNullOrEmpty(areaLpoint)
				&& !string.IsNullOrEmpty(areaRpoint)
				&& !string.IsNullOrEmpty(plateLpoint)
				&& !string.IsNullOrEmpty(plateRpoint))
			{
				string[] areaLArray = areaLpoint.Split(',');
				string[] areaRArray = areaRpoint.Split(',');
				string[] plateLArray = plateLpoint.Split(',');
				string[] plateRArray = plateRpoint.Split(',');

				//左右補正
				double areaWidth = (Double.Parse(areaRArray[0]) - Double.Parse(areaLArray[0]));
				// Only the x axis is narrowed: revise is cut from both the left and right edges of
				// the area, using the full rateX when the area is at least 960 wide and scaling it
				// by width/960 when narrower.
				double revise = rateX;
				if (areaWidth < 960d)
				{
					// Example: an area from 0,0 to 800,600 with rateX 60 gives revise 800*60/960 =
					// 50, so x must lie strictly between 50 and 750 and y between 0 and 600.
					revise = ((areaWidth * rateX) / 960d);
				}


				double[] area = { Double.Parse(areaLArray[0]) + revise, Double.Parse(areaLArray[1]), Double.Parse(areaRArray[0]) - revise, Double.Parse(areaRArray[1]) };
				double[] plate = { Double.Parse(plateLArray[0]), Double.Parse(plateLArray[1]), Double.Parse(plateRArray[0]), Double.Parse(plateRArray[1]) };

				// Both plate corners must be strictly inside the narrowed area on both axes, so a
				// corner exactly on an edge gives false; a plate from 100,100 to 700,500 passes
				// the example above.
				if (area[0] < plate[0] && plate[0] < area[2])
				{
					if (area[1] < plate[1] && plate[1] < area[3])
					{
						if (area[0] < plate[2] && plate[2] < area[2])
						{
							if (area[1] < plate[3] && plate[3] < area[3])
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region StatusCGI
		/// <summary>処理結果を応答する(基本機能)
		///
		/// </summary>
		///
		///
		protected int GetStatus(IPAddress ipAddr,
								ref Byte[] resData,
								bool bHttps)
		{
			int dRet = 0;

			AcProtocol.WebResult result = null;
			ProtocolHttp http;

			DateTime now = DateTime.Now;

			try
			{
				// Uses the instance's HTTP port and admin credentials; with bHttps, the dotted
				// form of ipAddr is also set as HostAddressHttps before the request.
				http = new ProtocolHttp(ipAddr,
										m_nHttpPortNo,
										m_strAdminUserName,
										m_strAdminPassword);

				if (true == bHttps)
				{
					http.HostAddressHttps = AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes());
				}

				// Asks for the get_status body as a byte array, over HTTPS when bHttps is true.
				result = http.HttpGet("/cgi-bin/get_status", ProtocolHttp.ResponseTypes.Byte, bHttps);

				// A non-success HTTP status is thrown as 7016 combined with that status code and
				// caught below, so the caller receives it as the return value.
				if (false == http.IsSuccess(result.StatusCode))
				{
					throw new AdminConsoleException(MakeDllRetCode(7016,
						result.StatusCode));
				}

				// resData is assigned only on success; on any failure the caller's array is left
				// as passed in.
				resData = result.ResponseByteArray;

				dRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
			}
			catch (AdminConsole.AcCommon.AdminConsoleException axe)
			{
				WriteAppLog(axe);

				dRet = axe.ErrorCode;
			}
			catch (Exception ax)
			{
				WriteAppLog(ax);

				// Any other exception returns 7016 with 5002 in place of an HTTP status.
				dRet = DeviceCtrl.MakeDllRetCode(7016, 5002);
			}
			finally
			{
				string result1;
				if (true == DeviceCtrl.IsSuccess(dRet))
				{
					result1 = "OK";
				}
				else
				{
					result1 = "NG";
				}
				TimeSpan timeSpan = DateTime.Now - now;
				// Elapsed time is logged with the dotted address and OK or NG, whatever the
				// outcome.
				Debug.WriteLine(string.Format("【所要時間】STATUSデータ取得: {0}秒 IPv4Address:{1} 結果:{2}", timeSpan.TotalSeconds, AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), result1));
			}

			return dRet;

		}
		#endregion
		#region LogInfoHttp.CGIResults CheckCGIResultSystemLog
		/// <summary>CGI応答の内容をチェックします。
		/// </summary>
		private LogInfoHttp.CGIResults CheckCGIResultSystemLog(ProtocolHttp http, AcProtocol.WebResult webRes)
		{
			// Any non-success HTTP status gives Error without looking at the body.
			if (true == http.IsSuccess(webRes.StatusCode))
			{
				// Takes the text the helper returns for the marker var sSysLog = in the response
				// string; an empty or null result means no log content.
				String strTmpGetData = SaCamStdafx2.get_Item_ss2(webRes.ResponseString, "var sSysLog = ");

				if (true == String.IsNullOrEmpty(strTmpGetData))
				{
					return LogInfoHttp.CGIResults.EmptyContents;
				}

				// Counts comma-separated entries. "a,b,c" gives 3, which is EndRange.
				int iLogNum = strTmpGetData.Split(',').Length;

				// A single entry (no comma) is treated as empty, 100 or more entries as Ok, and 2
				// to 99 as EndRange; for example, 100 entries give Ok and 99 give EndRange.
				if (1 >= iLogNum)
				{
					return LogInfoHttp.CGIResults.EmptyContents;
				}
				else
				{
					if (100 <= iLogNum)
					{
						return LogInfoHttp.CGIResults.Ok;
					}
					else
					{
						return LogInfoHttp.CGIResults.EndRange;
					}
				}
			}
			else
			{
				return LogInfoHttp.CGIResults.Error;
			}
		}
		#endregion

		#endregion
	}
}
