using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Adxファイルマネージャー
/// </summary>
public class AdxFileManager : MonoBehaviour {

	public delegate void CallBackTexture(Texture _tex);
	public delegate void CallBackBytes(byte[] _bytes);
	public delegate void CallBackText(string _text);
	public delegate void CallBackAssetBundle(AssetBundle _asset);

	/// <summary>
	/// CPKファイルダウンロード情報
	/// </summary>
	public class DownLoadCpk
	{
		public readonly string cpkname;
		public readonly STAGE stage;
		public readonly bool isBind;
		public readonly int priority;
		//コンストラクタ 
		public DownLoadCpk(MasterData.CpkVersion _cpkVersion)
		{
			cpkname = _cpkVersion.cpk_file_name;
			stage = (STAGE)_cpkVersion.download_stage;
			isBind = _cpkVersion.bind_on_stage;
			priority = _cpkVersion.priority;
		}
	};

	// ダウンロードステージ情報（昇順に並べること）
	public enum STAGE { NONE=0,		// none
	TUTORIAL=1,				// チュートリアル含む最初のステージ
	COMMON=2,				// 通常遷移する最後のステージ
	MAX=3,					// 未定義
	};
	// ダウンロードステージに達していないため、ダウンロードが必要と思われるCPKのリスト
	private List<DownLoadCpk> StageCpkList;
	private List<DownLoadCpk> StageCpkListOthers;

	/// <summary>
	/// 最新CPKのリストを作成する
	/// 非同期実行のため、事前にインターネット接続確認を行う事
	/// </summary>
	public void CheckExistCpkListMaster(STAGE _stage=STAGE.COMMON){CheckExistCpkList(StageCpkList,_stage);}
	public bool CheckDownLoadCpkListMaster(STAGE _stage=STAGE.COMMON){return CheckDownLoadCpkList(StageCpkList,_stage);}
	public void StartDownLoadCpkListMaster(STAGE _stage=STAGE.COMMON){StartDownLoadCpkList(StageCpkList,_stage);}
	public void BindCpkListMaster(STAGE _stage=STAGE.COMMON){BindCpkList(StageCpkList,_stage);}
	public void UnbindCpkListMaster(STAGE _stage=STAGE.COMMON){UnbindCpkList(StageCpkList,_stage);}
	public void UnInstallCpkUnusedMaster(){UnInstallCpkUnused(StageCpkList,StageCpkListOthers);}
	public void UpdateStageTable()                                           
	{
		// 一度初期化
		int current_stage=0;
        if (Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
		    current_stage = Singleton<UserStatus>.GetInstance().playerBasic.now();
        }
		if(StageCpkList!=null){StageCpkList=null;}
		if(StageCpkListOthers!=null){StageCpkListOthers=null;}
		if(existCpkList!=null && existCpkList.Count>0) {existCpkList.Clear();}
		if(installRQList!=null){installRQList.Clear();installingCount=0;}
		UnbindCpkAll();
		// リスト更新
		StageCpkList = new List<DownLoadCpk>();	// リスト作成
		// 進行ステージごとのリストを作成する
		for (int s=1; s<(int)STAGE.MAX; s++) {
			List<MasterData.CpkVersion> array = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionByStageFast(s, current_stage);
			foreach (MasterData.CpkVersion cpk_version in array) {
				StageCpkList.Add (new DownLoadCpk (cpk_version));
			}
		}
		StageCpkListOthers = new List<DownLoadCpk>();	// リスト作成
		List<MasterData.CpkVersion> array0 = Singleton<MasterStatus> .GetInstance() .GetCpkFileVersionByStageFast(0, current_stage);
		foreach (MasterData.CpkVersion cpk_version in array0) {
			StageCpkListOthers.Add (new DownLoadCpk (cpk_version));
		}
	}
	
    /// <summary>
    /// AdxFileManager の終了処理
    /// </summary>
    public static void Finish()
    {
        if(m_instance == null) return;
        GameObject.Destroy(AdxFileManager.m_instance.gameObject);
    }

	/// <summary>
	/// 各Singleton「XXX」を取得する
	/// 上記 Singleton_instance->XXX
	/// </summary>
	private static AdxFileManager m_instance = null;
	public static AdxFileManager GetInstance(bool isCreate = true)
	{
		if (m_instance == null && isCreate)
		{
			Type _object = typeof(AdxFileManager);
			m_instance = (AdxFileManager)GameObject.FindObjectOfType(_object);
			if (m_instance == null)
			{
				String _name = _object.ToString();
				GameObject newObject = new GameObject(_name, _object);
				m_instance = newObject.GetComponent<AdxFileManager>();
				if (m_instance == null) Debug.LogError("Problem during the creation of " + _name, newObject);
			}
			if (m_instance != null)
			{
				DontDestroyOnLoad(m_instance.gameObject);
			}
		}

		return m_instance;
	}

	protected bool CheckInstance()
	{
		if (this == GetInstance())
		{
			return true;
		}
		GameObject.Destroy(gameObject);
		return false;
	}

	public CriFsBinder GetBinder()
	{
		return binder;
	}

    private int NumberOfBinders
    {
        get
        {
            return AdxSoundManager.GetInstance().criWareInitializer.fileSystemConfig.numberOfBinders;
        }
    }
	/// <summary>
	/// 同時にバインドするCPK数
	/// </summary>
	private int NumberOfBinding
	{ 
		get
		{
			return 32;
		}
	}
    private int NumberOfInstallers
    {
        get
        {
            return AdxSoundManager.GetInstance().criWareInitializer.fileSystemConfig.numberOfInstallers;
        }
    }

    // CPK関連情報

    // バインダ
    private CriFsBinder binder;

    //バインドしたデータリスト //_cpkname / BindId
    private Dictionary<string, uint> bindList;
    //バインドしたデータリスト //_cpkname / CriFsBindRequest
	private Dictionary<string, CriFsBindRequest> bindRQList;

    // インストールのリクエストリスト // _cpkname / CriFsInstallRequest
    private Dictionary<string, CriFsInstallRequest> installRQList;

    // 実存ファイルチェック済みパック名リスト //_cpkname
    private HashSet<string> existCpkList;

    
    // 実存ファイルチェックのリクエストリスト // _cpkname / CriFsBindRequest
    private Dictionary<string, CriFsBindRequest> checkRQList;

    // バインド中のCPK数
    private int bindingCount;
    // インストール中のCPK数
    private int installingCount;

#if UNITY_IOS
	string target_os = "iOS";
#else
	string target_os = "Android";
#endif

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        if (!CheckInstance()) return;

        // バインダ作成
        this.binder = new CriFsBinder();

        //初期化
        this.bindList = new Dictionary<string, uint>();
        this.bindRQList = new Dictionary<string, CriFsBindRequest>();
        this.installRQList = new Dictionary<string,CriFsInstallRequest>();

        this.existCpkList = new HashSet<string>();
        this.checkRQList = new Dictionary<string, CriFsBindRequest>();
    }

    // IPアドレスを記憶しておく
    string cpk_url;
    public void SetupIP(string _ip)
    {
        if (_ip.IndexOf("http") != -1)
        {
			cpk_url = _ip + "cpk/{1}/{0}.cpk";
			Dorbetor.Log.d( "cpk:"+cpk_url );
        }
        else
        {
            cpk_url = "http://" + _ip + "/contents/asset/cpk/{1}/{0}.cpk";
        }
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    void OnDestroy()
    {
        if (installRQList == null) return;
        // Request を Stopしておかないと プロセスが動きつづける
        foreach (var _rq in this.installRQList.Values)
        {
            if (_rq != null)
            {
                _rq.Stop();
            }
        }

        this.installRQList.Clear();
        installingCount = 0;

        //アンバインド
        this.UnbindCpkAll();

        binder.Dispose();
        binder = null;
    }

    /// <summary>
    /// CPKの実体があるか確認します
    /// </summary>
    public void CheckExistCpkFile(string _cpkname)
    {
        //既に存在しているファイルならスルー
        if (this.bindList.ContainsKey(_cpkname)) return;
        if (this.existCpkList.Contains(_cpkname)) return;
        if (this.checkRQList.ContainsKey(_cpkname)) return;

        StartCoroutine(this.BindCpkInternal(_cpkname, 0, true));
    }

    public bool IsFinishCheckExistCpkFile(string _cpkname)
    {
        if (checkRQList.ContainsKey(_cpkname)) return false;
        return true;
    }

    public bool IsFinishCheckExistCpkFileAll()
    {
        return checkRQList.Count <= 0;
    }

    public bool IsExsitCpkFile(string _cpkname)
    {
        if(this.existCpkList.Contains(_cpkname)) return true;
        return false;
    }

    /// <summary>
    /// インストールリクエスト作成
    /// </summary>
    /// <param name="_cpkname">Cpkname.</param>
    public void StartDownLoadCpkFile(string _cpkname)
    {
        if (this.existCpkList.Contains(_cpkname)) return;
        if (this.bindList.ContainsKey(_cpkname)) return;
        if (this.bindRQList.ContainsKey(_cpkname)) return;
        if (this.installRQList.ContainsKey(_cpkname)) return;
        StartCoroutine(this.InstallCpkInternal(_cpkname));
    }

    /// <summary>
    /// 全てのCpkがインストールされているか
    /// </summary>
    /// <returns></returns>
    public bool IsFinishInstallCpkFileAll()
    {
        foreach (var _rq in this.installRQList.Values)
        {
            //一つでもＮＵＬＬならfalse
            if (_rq == null) return false;
            if (_rq.isDone == false) return false;
        }

        return true;
    }

    /// <summary>
    /// 失敗したかを返す
    /// </summary>
    /// <returns></returns>
    public string GetErrInstallCpkFileAll()
    {
        foreach (var _rq in this.installRQList.Values)
        {
            if(_rq != null)
            {
                if(_rq.error != null)
                {
                   return _rq.error;
                }
            }
        }
        return null;
    }

	/// <summary>
	/// 失敗した ダウンロードＣＰＫを再ダウンロードする
	/// </summary>
    public void RetryInstallCpkFileAll()
    {
        List<string> error_list = new List<string>();
        foreach (var _rq in this.installRQList)
        {
            if (_rq.Value != null)
            {
                if (_rq.Value.error != null)
                {
                    error_list.Add(_rq.Key);
                }
            }
        }
        foreach (var _err in error_list)
        {
            installRQList.Remove(_err);
            StartDownLoadCpkFile(_err);
        }
    }

    /// <summary>
    /// ダウンロード完了時、インストール情報を解放する
    /// </summary>
    public void FinishInstallCpkFileAll()
    {
        this.installRQList.Clear();
        installingCount = 0;
    }


    /// <summary>
    /// Cpkバインド
    /// </summary>
    /// <param name="_cpkname">バインドファイル名</param>
    /// <param name="_prio">バインドのプライオリティ</param>
    public void BindCpkFile(string _cpkname, int _prio = 0)
    {
        //既に存在しているファイルならスルー
        if (this.bindList.ContainsKey(_cpkname)) return;
        if (this.bindRQList.ContainsKey(_cpkname)) return;

        StartCoroutine(this.BindCpkInternal(_cpkname, _prio));
    }

    /// <summary>
    /// cpkのバインドが完了しているか
    /// </summary>
    /// <param name="_cpkname"></param>
    /// <returns></returns>
    public bool IsBindCpkFile(string _cpkname)
    {
        if (this.bindRQList.ContainsKey(_cpkname)) return false;
        return true;
    }

    public bool IsBindCpkFileAll()
    {
        return this.bindRQList.Count <= 0;
    }

    /// <summary>
    /// バインドと同時に実体存在チェックを行います
    /// </summary>
    /// <param name="_cpkname"></param>
    /// <param name="_prio"></param>
    /// <returns></returns>
    IEnumerator BindCpkInternal(string _cpkname, int _prio, bool _isCheck = false)
    {
        //実体存在チェック時
        Dictionary<string, CriFsBindRequest> _RqList = _isCheck ? this.checkRQList : this.bindRQList;

        _RqList.Add(_cpkname, null);

        //バインド中CPK数がNumberOfBindingを超えない様に待ち
        while (bindingCount >= this.NumberOfBinding)
        {
            yield return null;
        }
        bindingCount++;

        if (!this.bindList.ContainsKey(_cpkname))
        {
            //インストール済みのディレクトリから導出（StreamingAssets or persistentDataPath / installTargetPath）
            string path = System.IO.Path.Combine(CriWare.installTargetPath, _cpkname + ".cpk");

            CriFsBindRequest request = CriFsUtility.BindCpk(this.binder, path);
            _RqList[_cpkname] = request;

            yield return request.WaitForDone(this);

            if (request.error == null && request.bindId > 0)
            {
                if(request.bindId>0)
                {
                    this.existCpkList.Add(_cpkname);
                }
                if (_isCheck)
                {
                    //実体存在チェック時はBindIDが欲しいだけ
                    if (request.bindId > 0)
                    {
                        CriFsBinder.Unbind(request.bindId);
                    }
                }
                else
                {
                    //バインドした情報を保存しておく
                    this.bindList.Add(_cpkname, request.bindId);
                    CriFsBinder.SetPriority(request.bindId, _prio);
                }
            }
            else
            {
                //バインドに失敗してたらアンバインド（個別にBindIDのチェックもする）
                if (request.bindId > 0)
                {
                    CriFsBinder.Unbind(request.bindId);
                }
            }
        }

        _RqList.Remove(_cpkname);

        bindingCount--;
    }

	public void BindCpk(string _cpkname, int _prio=0)
	{
        this.StartCoroutine(this.BindCpkInternal(_cpkname, _prio));
	}

    /// <summary>
    /// 端末内にCPKファイルが存在するか
    /// </summary>
    /// <param name="_cpkname">Cpkname.</param>
    public bool isCpkFileExistInDevice(string _cpkname)
    {
        System.IO.DirectoryInfo _dir = new System.IO.DirectoryInfo(CriWare.installTargetPath);
        System.IO.FileInfo[] _files = _dir.GetFiles();

        System.IO.FileInfo _tgtFile = null;
        foreach (System.IO.FileInfo _fi in _files)
        {
            if (_fi.Extension == (".tmp"))
            {
                _fi.Delete();
                continue;
            }
            if (_fi.Name != _cpkname + ".cpk") continue;
            return true;
        }

		return false;
    }

    /// <summary>
    /// 実体インストールインターナル
    /// </summary>
    /// <param name="_cpkname">Cpkname.</param>
    IEnumerator InstallCpkInternal(string _cpkname)
    {
        if (this.cpk_url == null)
        {
            Debug.LogError("AdxFileManager: error- url is uninitialized");
            yield break;
        }
        this.installRQList.Add(_cpkname, null);

        while (this.installingCount >= this.NumberOfInstallers)
        {
            yield return null;
        }
        this.installingCount++;

        //インストール済みのディレクトリに、ストリーミングアセットからでなく、サーバー経由で書きこみをする
        string install_path = System.IO.Path.Combine(CriWare.installTargetPath, _cpkname + ".cpk");
		string src_path = string.Format(cpk_url, _cpkname, target_os);
        CriFsInstallRequest request = CriFsUtility.Install(null, src_path, install_path);
        this.installRQList[_cpkname] = request;

        yield return request.WaitForDone(this);

        if (request.error == null)
        {
			Debug.Log("Completed installation." + src_path);
        }
        DevTools.Assertion.IsNull(request.error, String.Format("Failed installation.\r\n{0}", src_path));

		if (Singleton<UserStatus>.GetInstance().playerBasic != null && Singleton<UserStatus>.GetInstance().playerBasic.usedSumCheckFlg == true)
        {
            bool isCheck = true;

            Debug.Log("Start Sum Check : " + _cpkname);

            System.IO.DirectoryInfo _dir = new System.IO.DirectoryInfo(CriWare.installTargetPath);
            System.IO.FileInfo[] _files = _dir.GetFiles();

            System.IO.FileInfo _tgtFile = null;
            foreach (System.IO.FileInfo _fi in _files)
            {
                if (_fi.Name != _cpkname + ".cpk") continue;
                _tgtFile = _fi;
                break;
            }
            if (_tgtFile == null)
            {
                Debug.LogError("Check Sum Target cpk not found. : " + _cpkname);
                this.installingCount--;
                yield break;
            }
            Debug.Log("Find cpk Check Sum Target. : " + _cpkname);

            //本体のサムをチェック
            long _sum = 0L;

            System.IO.BinaryReader _br = new System.IO.BinaryReader(_tgtFile.OpenRead());
            for (long i = 0; i < _tgtFile.Length; i++)
            {
                byte _byte = _br.ReadByte();
                _sum += _byte;

                if (i%(1024*256) == 0)
                {
                    yield return null;
                }
            }
            _br.Close();

            Hashtable _cpkTable = Singleton<MasterStatus>.GetInstance().GetCPKFileVersionList();
            long _mstSum = 0L;
            foreach (var _key in _cpkTable.Keys)
            {
                MasterData.CpkVersion _cpkVersion = (MasterData.CpkVersion)_cpkTable[_key];
                if (_cpkVersion.cpk_file_name != _cpkname) continue;

                _mstSum = _cpkVersion.sum;
                break;
            }

            Debug.Log(_cpkname + " Sum Check : calc sum / " + _sum + " = mst sum / " + _mstSum);

            if (_sum != _mstSum) isCheck = false;

            if (!isCheck)
            {
                Debug.Log("Sum Check Error : Retry install cpk -> " + _cpkname);
                installRQList.Remove(_cpkname);
                StartDownLoadCpkFile(_cpkname);
            }
        }

        this.installingCount--;
    }

    /// <summary>
    /// インストール中のCpkの進行状況を返却する
    /// </summary>
    /// <returns></returns>
    public float GetInstallProgressAll()
    {
        float _progress = 0;
        int _installCount = 0;

        foreach (var _rq in this.installRQList.Values)
        {
            if (_rq != null)
            {
                if (_rq.isDone)
                {
                    _progress++;
                }
                else
                {
                    _progress += _rq.progress;
                }
            }

            _installCount++;
        }

        if (_installCount > 0)
        {
            _progress = _progress / _installCount;
        }
        else
        {
            _progress = 1;
        }

        return _progress;
    }

    /// <summary>
    /// CPKアンバインド
    /// </summary>
    /// <param name="_name"></param>
    public void UnblindCpk(string _name)
    {
		if(this.bindList.ContainsKey(_name))
		{
			if(this.bindList[_name]>0)
			{
				CriFsBinder.Unbind(this.bindList[_name]);
			}
			this.bindList.Remove(_name);
		}
    }

    /// <summary>
    /// バインドしているCPK全てを開放する
    /// </summary>
    public void UnbindCpkAll()
    {
        foreach (var _rq in this.bindRQList.Values)
        {
            if (_rq != null)
            {
                _rq.Stop();
            }
        }
        this.bindRQList.Clear();
        bindingCount = 0;

        foreach (var _id in this.bindList.Values)
        {
            if (_id > 0)
            {
                CriFsBinder.Unbind(_id);
            }
        }
        this.bindList.Clear();
    }

    /// <summary>
    /// CPK情報リストから実体があるかを調べる
    /// </summary>
    /// <param name="_list"></param>
    public void CheckExistCpkList(List<DownLoadCpk> _list, STAGE _stage=STAGE.COMMON)
    {
        int _count = _list.Count;
        for (int i = 0; i < _count; i++)
        {
            if (_list[i].stage <= _stage)
            {
                CheckExistCpkFile(_list[i].cpkname);
            }
        }
    }

    /// <summary>
    /// CPK情報リストのCPKをバインドする
    /// </summary>
    /// <param name="_list"></param>
    public void BindCpkList(List<DownLoadCpk> _list, STAGE _stage=STAGE.COMMON)
    {
        int _count = _list.Count;
        for (int i = 0; i < _count; i++)
        {
            if (_list[i].isBind)
            {
                if (_list[i].stage <= _stage)
                {
                    BindCpkFile(_list[i].cpkname, _list[i].priority);
                }
            }
        }
    }

    /// <summary>
    /// CPK情報リストのCPKをアンバインドする
    /// </summary>
    /// <param name="_list"></param>
    public void UnbindCpkList(List<DownLoadCpk> _list, STAGE _stage=STAGE.COMMON)
    {
        int _count = _list.Count;
        for (int i = 0; i < _count; i++)
        {
            if (_list[i].stage <= _stage)
            {
                UnblindCpk(_list[i].cpkname);
            }
        }
    }

    /// <summary>
    /// CPK情報リストから実体がダウンロード中かを返却する
    /// </summary>
    /// <param name="_list"></param>
    public bool CheckDownLoadCpkList(List<DownLoadCpk> _list, STAGE _stage=STAGE.COMMON)
    {
        int _count = _list.Count;
        for (int i = 0; i < _count; i++)
        {
            if (_list[i].stage <= _stage)
            {
                if (!IsExsitCpkFile(_list[i].cpkname))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// CPK情報リストからダウンロードを開始する
    /// </summary>
    /// <param name="_list"></param>
    public void StartDownLoadCpkList(List<DownLoadCpk> _list, STAGE _stage=STAGE.COMMON)
    {
        int _count = _list.Count;
        for (int i = 0; i < _count; i++)
        {
            if (_list[i].stage <= _stage)
            {
                StartDownLoadCpkFile(_list[i].cpkname);
            }
        }
    }

    public static void UnInstallCpkAll()
    {
        GetInstance().UnbindCpkAll();
        GetInstance().FinishInstallCpkFileAll();

        string[] _filenames = System.IO.Directory.GetFiles(CriWare.installTargetPath, "*.cpk");
        foreach (string _file in _filenames)
        {
            System.IO.File.Delete(_file);
        }
    }

    public static void UnInstallCpkUnused(List<DownLoadCpk> _list, List<DownLoadCpk> _list_none)
    {
        string[] _filenames = System.IO.Directory.GetFiles(CriWare.installTargetPath, "*.cpk");
        foreach (string _file in _filenames)
        {
            bool _isuse = false;
            foreach (DownLoadCpk _cpk in _list)
            {
                if (_file.IndexOf(_cpk.cpkname) >= 0)
                {
                    _isuse = true;
                    break;
                }
            }
            if (!_isuse)
            {
                foreach (DownLoadCpk _cpk in _list_none)
                {
                    if (_file.IndexOf(_cpk.cpkname) >= 0)
                    {
                        _isuse = true;
                        break;
                    }
                }
            }
            if (!_isuse)
            {
                System.IO.File.Delete(_file);
            }
        }
    }

    /// <summary>
    /// ファイルの読みこみ
    /// </summary>
    public void LoadFile(String _fname, CallBackBytes _cb){ StartCoroutine(coLoadFile(_fname, _cb)); }
    IEnumerator coLoadFile(String _fname, CallBackBytes _cb)
    {
        CriFsLoadFileRequest request = CriFsUtility.LoadFile(this.GetBinder(), _fname);

        yield return request.WaitForDone(this);

        if (request.error == null)
        {
            if (_cb != null) _cb(request.bytes);
        }
        else
        {
            Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
        }
    }
    public void LoadTextFile(String _fname, CallBackText _cb) { StartCoroutine(coLoadTextFile(_fname, _cb)); }
    IEnumerator coLoadTextFile(String _fname, CallBackText _cb)
    {
        CriFsLoadFileRequest request = CriFsUtility.LoadFile(this.GetBinder(), _fname);

        yield return request.WaitForDone(this);

        if (request.error == null)
        {
            if (_cb != null)
            {
                //文字列コード UTF-8 に変換する。
                Encoding _enc = Encoding.GetEncoding("utf-8");
                string _txt   = _enc.GetString(request.bytes);
                _cb(_txt);
            }
        }
        else
        {
            Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
        }
    }
    public void LoadTextureFile(String _fname, CallBackTexture _cb) { StartCoroutine(coLoadTextureFile(_fname, _cb)); }
    IEnumerator coLoadTextureFile(String _fname, CallBackTexture _cb)
    {
        CriFsLoadFileRequest request = CriFsUtility.LoadFile(this.GetBinder(), _fname);

        yield return request.WaitForDone(this);

        if (request.error == null)
        {
            if (_cb != null)
            {
                Texture2D _tex = new Texture2D(0, 0, TextureFormat.RGB24, false);
                _tex.LoadImage(request.bytes);
                //生成時に異方性フィルタリングレベルを9に設定する
                _tex.anisoLevel = 9;
                _tex.Apply(false, true);
                _cb(_tex);
            }
        }
        else
        {
            Debug.LogError("AdxfileManager::Failed to load - " + _fname);
        }
    }
    public void LoadAssetBundleFile(String _fname, CallBackAssetBundle _cb) { StartCoroutine(coLoadAssetBundleFile(_fname, _cb)); }
    IEnumerator coLoadAssetBundleFile(String _fname, CallBackAssetBundle _cb)
    {
        CriFsLoadAssetBundleRequest request = CriFsUtility.LoadAssetBundle(this.GetBinder(), _fname);
        
        yield return request.WaitForDone(this);

        if (request.error == null)
        {
            if (_cb != null) _cb(request.assetBundle);
        }
        else
        {
            Debug.LogWarning("AdxfileManager::Failed to load - " + _fname);
        }
    }



}
