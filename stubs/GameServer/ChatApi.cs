// Stand-in for the game server: user_data/set_revol_card (the private partner card) and private_chat/* (TheaTalk: the partner's messages and the player's answers).
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class ChatApi
    {
        // Sentences of a partner's talk; the first is open, each further one needs this many talk points (the card's kizuna, which talk items raise).
        public const int Sentences = 3, PointsPerSentence = 10;
        public static readonly string[] Answers = { "Sounds great!", "Let me think about it." };

        public static void Register(Router r)
        {
            r.Add("user_data/set_revol_card", c =>
            {
                ulong id = (ulong)c.Long("card_data_id");
                if (id != 0 && c.U.Card(id) == null) throw ApiError.Bad("no such card");
                c.U.RevolCard = id;
                return true;
            });
            r.Add("private_chat/update_chat_list", c => Chat(c.U, 0, Read(c.U)));
            // The answer to the open question: the partner replies and the next sentence follows, as far as the talk points allow.
            r.Add("private_chat/confrim_answer", c =>
            {
                int from = Read(c.U), index = c.Int("index");
                if (from >= Open(c.U) || index < 0 || index >= Answers.Length) throw ApiError.Bad("no question to answer");
                c.U.Theatre.Chats[c.U.RevolCard] = from + 1;
                var chat = Chat(c.U, from + 1, from + 1);
                chat.msgList.Insert(0, Msg(c.U, 1000 + from, "You said: " + Answers[index] + " Then it's a promise."));
                return chat;
            });
        }

        public static int Read(User u) => u.Theatre.Chats.GetValueOrDefault(u.RevolCard);
        static int Open(User u) => u.Card(u.RevolCard) is Card card ? Math.Min(Sentences, 1 + card.Kizuna / PointsPerSentence) : 0;

        // The partner's messages (cardDataId carries the partner card's master id, as TheaTalkMain reads it) from sentence from up to read (the sentences answered), with the question of the next open sentence.
        static PrivateChatData Chat(User u, int from, int read)
        {
            var chat = new PrivateChatData { cardDataId = (ulong)(u.Card(u.RevolCard)?.MstId ?? 0), maxSentenceCount = Sentences, msgList = new List<PrivateChatData.MsgData>(), questionList = new List<PrivateChatData.QuestionData>() };
            if (u.Card(u.RevolCard) == null) { chat.systemMsg = "No private partner is set."; return chat; }
            for (int i = from; i <= Math.Min(read, Open(u) - 1); i++) chat.msgList.Add(Msg(u, i, Cast[CardChara(u.Card(u.RevolCard).MstId)] + ": message " + (i + 1) + ". Are you free after the show?"));
            if (read < Open(u)) chat.questionList.AddRange(Answers.Select((a, i) => new PrivateChatData.QuestionData { index = i, answer = a }));
            else chat.systemMsg = read >= Sentences ? "The talk is over." : "More talk points are needed.";
            return chat;
        }

        // A message of the partner; its cardMstId is the speaker's character, which TheaTalkFrame shows as the icon.
        static PrivateChatData.MsgData Msg(User u, int id, string text) => new PrivateChatData.MsgData { msgMstId = (ulong)(u.Card(u.RevolCard).MstId * 100 + id),
            cardMstId = CardChara(u.Card(u.RevolCard).MstId), writeTime = (ulong)Now(), message = text };
    }
}
