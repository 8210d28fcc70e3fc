// Stand-in for the game server: error answers asked for at its start (`--error CODE[:api]`, each answered once), for the
// client's error handling. Below 1000 the code is an HTTP status (500: a failed request, 503: maintenance); otherwise it
// is an application error in the envelope (1003 maintenance, 1004 version-up, 1101 take-over done elsewhere, 1102 date change).
using System.Collections.Generic;

namespace GameServer
{
    public sealed class Faults
    {
        readonly List<(int Code, string Api)> pending = new List<(int, string)>();

        // "1004:common/login_check" answers the first login check with 1004; "503" answers the first API request of any kind.
        public void Add(string spec)
        {
            string[] parts = spec.Split(':', 2);
            lock (pending) pending.Add((int.Parse(parts[0]), parts.Length > 1 ? parts[1].Trim('/') : null));
        }

        // The code asked for the API path (below the base), taken once; 0 when none.
        public int Take(string path)
        {
            lock (pending)
            {
                int i = pending.FindIndex(f => f.Api == null || path == f.Api || path.StartsWith(f.Api + "/"));
                if (i < 0) return 0;
                int code = pending[i].Code;
                pending.RemoveAt(i);
                return code;
            }
        }

        public static ApiError Error(int code) => code switch
        {
            1003 => new ApiError(code, 3, "メンテナンス", "ただ今メンテナンス中です。"),
            1004 => new ApiError(code, 3, "バージョンアップ", "新しいバージョンが公開されています。\nストアで更新してください。"),
            1101 => new ApiError(code, 3, "引き継ぎ", "このデータは他の端末に引き継がれています。"),
            1102 => new ApiError(code, 3, "日付変更", "日付が変わりました。"),
            _ => new ApiError(code, 2, "エラー", "エラーが発生しました。"),
        };
    }
}
