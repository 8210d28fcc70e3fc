using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GameServer;
using Ralnezo;
using Xunit;

// The server stand-in's rules that the start and Home rest on, seen through the client's own Security, NewJSON and Rpc.
public class ServerTests : System.IDisposable
{
    static readonly HttpClient http = new HttpClient();
    readonly Server server = Server.Start(0);
    string sid;

    public void Dispose() => server.Dispose();

    // As RequestManager.connectStd builds it: method + "/" + X_OR(JSON(params + sid and the common keys)).
    Rpc<T, RequestManager.ErrorResponse> Call<T>(string method, params object[] kv)
    {
        var p = new Hashtable { ["sid"] = sid, ["version"] = "1.0", ["platform"] = 2, ["rnd"] = 1L, ["login"] = 0, ["version_mst_revision"] = 0 };
        for (int i = 0; i < kv.Length; i += 2) p[kv[i]] = kv[i + 1];
        return new Rpc<T, RequestManager.ErrorResponse>(Security.Mode.X_OR, Get(method, p));
    }

    byte[] Get(string method, Hashtable p) =>
        http.GetByteArrayAsync(server.BaseUrl + method + "/" + Security.encrypt(Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(p))).Result;

    Rpc<CmnAccount, int> Account(string method, Hashtable p) => new Rpc<CmnAccount, int>(Security.Mode.X_OR, Get(method, p));

    CmnAccount NewPlayer()
    {
        var acc = Account("account/create", new Hashtable { ["type"] = "2", ["info"] = "test" });
        Assert.Equal(0, acc.err);
        sid = acc.data.session_key.sid;
        Assert.True(Call<bool>("user_data/create_user", "idx", 1).data);
        return acc.data;
    }

    [Fact]
    public void AnEndedOrUnknownSessionIsSentBackToTheTitle()
    {
        var acc = NewPlayer();
        string old = sid;
        var login = Account("account/login", new Hashtable { ["uuid"] = acc.login_key.uuid, ["type"] = "2" });
        Assert.Equal(0, login.err);
        Assert.NotEqual(old, login.data.session_key.sid);
        foreach (string bad in new[] { old, "unknown", null })
        {
            sid = bad;
            var r = Call<PlayerData.Basic>("user_data/get_basic");
            Assert.Null(r.data);
            Assert.Equal((int)RequestManager.ErrorResponse.TYPE.REBOOT, r.err.type);
        }
        sid = login.data.session_key.sid;
        Assert.Null(Call<PlayerData.Basic>("user_data/get_basic").err);
    }

    [Fact]
    public void ASeenCommercialIsNotShownAgain_ItsStoryWaitsUntilRead_AndOnlyAnOwnedFrameIsSet()
    {
        NewPlayer();
        long id = Assert.Single(Call<List<SdCommercialData>>("common/sdcommercial/list").data).master_id;
        Assert.Equal(0, Call<DramaData.CommercialStory>("story_data/get_commercial_story_data").data.id);
        Assert.True(Call<bool>("common/sdcommercial/end", "master_id", id, "is_skip", 1).data);
        Assert.Empty(Call<List<SdCommercialData>>("common/sdcommercial/list").data);
        Assert.NotNull(Call<bool>("common/sdcommercial/end", "master_id", id, "is_skip", 0).err);
        Assert.Equal(id, Call<DramaData.CommercialStory>("story_data/get_commercial_story_data").data.id);
        Assert.Null(Call<UserStatus>("story_data/finish_story", "story_type", (int)DramaData.STORY_TYPE.COMMERCIAL, "story_id", id).err);
        Assert.Equal(0, Call<DramaData.CommercialStory>("story_data/get_commercial_story_data").data.id);

        Assert.Equal(new List<int> { 1 }, Call<UserStatus>("user_data/get_home_frame_list").data.homeFrameIdList);
        Assert.NotNull(Call<PlayerData.State>("user_data/set_home_frame", "frame_id", 2).err);
        Assert.Null(Call<PlayerData.State>("user_data/set_home_frame", "frame_id", 1).err);
    }

    [Fact]
    public void ACreatedAccountLogsInToTheSamePlayer()
    {
        var acc = NewPlayer();
        long id = Call<PlayerData.Basic>("user_data/get_basic").data.id;
        Assert.Equal(1, Account("account/login", new Hashtable { ["uuid"] = "no-such-uuid", ["type"] = "2" }).err);
        sid = Account("account/login", new Hashtable { ["uuid"] = acc.login_key.uuid, ["type"] = "2" }).data.session_key.sid;
        Assert.Equal(id, Call<PlayerData.Basic>("user_data/get_basic").data.id);
        Assert.Equal(8, Call<List<CardData>>("card_data/get_card_list", "index", 0).data.Count);
        Assert.True(Call<bool>("user_data/create_user", "idx", 1).data);
        Assert.Equal(8, Call<List<CardData>>("card_data/get_card_list", "index", 0).data.Count);
    }

    [Fact]
    public void AwakeningSpendsMoneyAndUsesTheMaterialUp()
    {
        NewPlayer();
        int money = Call<PlayerData.State>("user_data/get_state").data.money;
        var cards = Call<List<CardData>>("card_data/get_card_list", "index", 0).data;
        var pair = cards.GroupBy(c => c.mstId).First(g => g.Count() == 2).ToList();
        var done = Call<OrderData.Awake>("card_data/awake_card_list", "base_id", pair[0].dataId, "fusion_id", pair[1].dataId, "tutorial", false).data;
        Assert.Equal(pair[0].awakeAfterId, done.afterCard.mstId);
        Assert.True(done.money < money);
        Assert.Equal(done.money, Call<PlayerData.State>("user_data/get_state").data.money);
        var after = Call<List<CardData>>("card_data/get_card_list", "index", 0).data;
        Assert.DoesNotContain(after, c => c.dataId == pair[1].dataId);
        Assert.Equal(cards.Count - 1, after.Count);
        Assert.NotNull(Call<OrderData.Awake>("card_data/awake_card_list", "base_id", pair[0].dataId, "fusion_id", pair[1].dataId, "tutorial", false).err);
    }

    [Fact]
    public void TheHomeLoginBonusComesOncePerDayIntoThePresentBox()
    {
        NewPlayer();
        Assert.False(Call<UserStatus>("home_scene/index", "index", 0).data.isApiFinish);
        var last = Call<UserStatus>("home_scene/index", "index", 1).data;
        Assert.True(last.isApiFinish && last.homeSceneConnection.loginBonus);
        Assert.Single(last.loginBonus.bonusInfoList);
        Assert.Equal(1, Call<int>("present_box/get_list_num").data);
        Assert.Empty(Call<UserStatus>("home_scene/index", "index", 1).data.loginBonus.bonusInfoList);
        var box = Call<List<PresentBoxData>>("present_box/get_list", "offset", 0, "limit", 300).data;
        Assert.Equal(new[] { box[0].id }, Call<List<ulong>>("present_box/accept_present", "ids", new List<ulong> { box[0].id }).data);
        Assert.Equal(0, Call<int>("present_box/get_list_num").data);
    }

    [Fact]
    public void MasterTablesDecodeAndReferToEachOther()
    {
        NewPlayer();
        T Table<T>(MasterManager.MASTER_TYPE type) => MasterManager.ConvertArrayToHashStatic<T>(
            Call<MasterManager.MasterDataArray>("common/get_master_recode", "master_mst_id", (int)type, "is_array", 1).data);
        var versions = Table<List<MasterData.VersionMaster>>(MasterManager.MASTER_TYPE.VERSION_MASTER);
        Assert.Contains(versions, v => v.id == (int)MasterManager.MASTER_TYPE.CARD_MST && !v.IsNotUpdate);
        var cards = Table<List<MasterData.CardMst>>(MasterManager.MASTER_TYPE.CARD_MST);
        var details = Table<List<MasterData.CardSkillDetail>>(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL).Select(d => d.card_skill_detail_mst_id).ToList();
        var newbie = Table<List<MasterData.StoryNewbie>>(MasterManager.MASTER_TYPE.STORY_NEWBIE).Select(s => s.story_mst_id).ToList();
        Assert.All(Table<List<MasterData.CardSkillMst>>(MasterManager.MASTER_TYPE.CARD_SKILL_MST), s =>
        {
            Assert.Contains(cards, c => c.card_mst_id == s.card_mst_id);
            Assert.Contains(s.card_skill_detail_mst_id, details);
        });
        Assert.All(cards, c => Assert.Contains(c.story_newbie_mst_id, newbie));
        Assert.All(cards.Where(c => c.awaking_id != 0), c => Assert.Contains(cards, a => a.card_mst_id == c.awaking_id && a.awaking_original_id == c.card_mst_id));
        var groups = Table<List<MasterData.PerformMusicalGroup>>(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP);
        Assert.All(Table<List<MasterData.PerformMst>>(MasterManager.MASTER_TYPE.PERFORM_MST), p => Assert.Contains(groups, g => g.group_mst_id == p.perform_publicly_musical_group_mst_id));
        var cpks = Table<List<MasterData.CpkVersion>>(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);
        Assert.All(groups, g => Assert.Contains(cpks, f => f.cpk_file_name == g.sound_cpk + "_000"));
        Assert.Contains(Table<List<MasterData.HomeFrameMst>>(MasterManager.MASTER_TYPE.HOME_FRAME_MST), f => f.id == 1);
        Assert.Equal(System.Net.HttpStatusCode.OK, http.GetAsync("http://127.0.0.1:" + server.Port + "/contents/asset/cpk/Android/" + cpks[0].cpk_file_name + ".cpk").Result.StatusCode);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, http.GetAsync("http://127.0.0.1:" + server.Port + "/contents/asset/cpk/Android/none.cpk").Result.StatusCode);

        // A login call that carries an older master revision is told to go back and reload (1103); the current one passes.
        int revision = versions.First(v => v.id == 1).revision;
        Assert.Equal(1103, Call<bool>("common/login_check", "login", 1, "version_mst_revision", revision + 1).err.code);
        Assert.True(Call<bool>("common/login_check", "login", 1, "version_mst_revision", revision).data);
    }
}
