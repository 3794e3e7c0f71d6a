// Stand-in for the app's server: answers the transactions that DataHandler posts to dd.php, takes the
// recordings that ClassUpload posts to upload.php and serves the media it names. Seeded from seed.json
// beside it; what it is sent is kept for the run.
using System.Globalization;
using System.Text.Json;
using System.Xml.Linq;

StubServer.Start(args).WaitForShutdown();

public static class StubServer
{
    /// <summary>Starts on the --urls address (127.0.0.1:5080 when none is given); app.Urls tells the bound one.</summary>
    public static WebApplication Start(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
        builder.Logging.ClearProviders();
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        foreach (var recording in store.Recordings)
        {
            store.Uploads[recording.Uid] = Media.Silence();
        }
        builder.Services.AddSingleton(store);
        var app = builder.Build();

        app.MapPost("/sysalin/dd.php", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            lock (store)
            {
                return Results.Content(store.Dispatch(form["TransactionType"], form["XmlData"], BaseUrl(request)), "text/xml");
            }
        });
        app.MapPost("/sysalin/upload.php", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            using var content = new MemoryStream();
            await form.Files["contentFile"].CopyToAsync(content);
            lock (store)
            {
                store.Uploads[form["UID"]] = content.ToArray();
            }
            return Results.Text("OK");
        });
        app.MapGet("/media/{name}", (string name) => Media.Files.TryGetValue(name, out var bytes) ? Results.Bytes(bytes, "application/octet-stream") : Results.NotFound());
        app.MapGet("/recordings/{uid}", (string uid) =>
        {
            lock (store)
            {
                return store.Uploads.TryGetValue(uid, out var bytes) ? Results.Bytes(bytes, "audio/wav") : Results.NotFound();
            }
        });
        app.Start();
        return app;
    }

    private static string BaseUrl(HttpRequest request) => request.Scheme + "://" + request.Host;
}

/// <summary>The media files the server names: small generated ones.</summary>
public static class Media
{
    public static readonly Dictionary<string, byte[]> Files = new()
    {
        // a 1x1 PNG
        ["image.png"] = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="),
        // an MP4 that holds only its file type box
        ["video.mp4"] = [0, 0, 0, 20, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 0, 0, (byte)'i', (byte)'s', (byte)'o', (byte)'m'],
    };

    /// <summary>Silence as WAV, 8 kHz 16 bit mono.</summary>
    public static byte[] Silence(int milliseconds = 1000)
    {
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        writer.Write("RIFF"u8);
        writer.Write(36 + milliseconds * 16);
        writer.Write("WAVEfmt "u8);
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(8000);
        writer.Write(16000);
        writer.Write((short)2);
        writer.Write((short)16);
        writer.Write("data"u8);
        writer.Write(milliseconds * 16);
        writer.Write(new byte[milliseconds * 16]);
        writer.Flush();
        return stream.ToArray();
    }
}

public class Person
{
    public string Uid { get; set; } = Guid.NewGuid().ToString();
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string Name { get; set; } = "";
    public string NameM { get; set; } = "";
    public string NameF { get; set; } = "";
    public string Birthdate { get; set; } = "";
    public string Gender { get; set; } = "";
    public string GenderIdentity { get; set; } = "";
    public bool Trans { get; set; }
    public string Trainer { get; set; } = "";
    public bool IsTrainer { get; set; }
    public bool IsSelfCreated { get; set; }
}

public class Package
{
    public string Uid { get; set; }
    public string Sku { get; set; }
    public int IapType { get; set; }
    public int Duration { get; set; }
    public string Language { get; set; }
    public string Trainer { get; set; }
    public int SortOrder { get; set; }
    public string DescShort { get; set; }
    public string DescLong { get; set; }
    public bool IsActive { get; set; }
    public bool IsFree { get; set; }
    public string InsertDate { get; set; }
}

public class Lesson
{
    public string Uid { get; set; }
    public string Sku { get; set; }
    public string Language { get; set; }
    public int Order { get; set; }
    public string DescShort { get; set; }
    public string DescLong { get; set; }
    public string Image { get; set; }
    public string Video { get; set; }
}

public class Recording
{
    public string Uid { get; set; }
    public string Person { get; set; }
    public string Lesson { get; set; }
    public string Remark { get; set; } = "";
    public string RecordingDate { get; set; } = "";
    public string SltComment { get; set; } = "";
    public string SltCommentDate { get; set; } = "";
    public string SltCommentReadDate { get; set; } = "";
}

public class Question
{
    public string Uid { get; set; }
    public string Remark { get; set; } = "";
    public string Description { get; set; } = "";
    public string Type { get; set; }
    public List<string> Options { get; set; } = [];
    public string Answer { get; set; }
}

public class Assessment
{
    public string Uid { get; set; }
    public string Person { get; set; }
    public string AssessmentUid { get; set; } = "";
    public string DescShort { get; set; }
    public string Language { get; set; }
    public string InsertDate { get; set; }
    public List<Question> Questions { get; set; } = [];
}

public class Homework
{
    public string Uid { get; set; }
    public string Person { get; set; }
    public string DateFrom { get; set; }
    public double Interval { get; set; }
    public string DescLong { get; set; }
    public string InsertDate { get; set; }
    public int NumOfEx { get; set; }
}

public record Message(string Uid, string Session, string Sender, int Status, string DateSend, string ChatText);

public record Session(string Uid, string PersonA, string PersonB);

public record Exercise(string Uid, string Person, string Homework, string Lesson, string DateFrom, string DateTo);

public class Purchase
{
    public string Person { get; set; }
    public string Sku { get; set; }
    public string Os { get; set; }
    public string PurchaseId { get; set; }
    public bool IsValid { get; set; }
    public string ValidUntil { get; set; }
    public string PurchaseDate { get; set; }
    public string LastVerified { get; set; } = "";
}

/// <summary>The server's data and the transactions on it.</summary>
public class Store
{
    public string Mandant { get; set; }
    public List<Person> Persons { get; set; } = [];
    public List<Package> Packages { get; set; } = [];
    public List<Lesson> Lessons { get; set; } = [];
    public List<Recording> Recordings { get; set; } = [];
    public List<Assessment> Assessments { get; set; } = [];
    public List<Homework> Homework { get; set; } = [];
    public Dictionary<string, byte[]> Uploads { get; } = [];
    public Dictionary<string, XElement> Devices { get; } = [];
    public Dictionary<(string Object, string Person), int> Ratings { get; } = [];
    public List<Session> Sessions { get; } = [];
    public List<Message> Messages { get; } = [];
    public List<Exercise> Exercises { get; } = [];
    public List<Purchase> Purchases { get; } = [];

    private static string Now => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    private static string Flag(bool value) => value ? "1" : "0";

    public string Dispatch(string type, string xmlData, string baseUrl)
    {
        XElement request;
        try
        {
            request = XDocument.Parse(xmlData).Root;
        }
        catch (Exception)
        {
            return Answer(type, 1, "The XmlData is no XML.");
        }
        string Field(string name) => request.Element(name)?.Value.Trim() ?? "";

        if (type == "R0001")
        {
            return Answer(type, 0, "", new XElement("Version", "1.0"));
        }
        if (type == "R0015")
        {
            if (Persons.Any(p => p.Email == Field("CreateEmail")))
            {
                return Answer(type, 15, "This email is already taken.");
            }
            Persons.Add(new Person { Email = Field("CreateEmail"), Password = Field("CreatePass"), Name = Field("Name"), NameM = Field("NameM"), NameF = Field("NameF"), Birthdate = Field("Birthdate"), Gender = Field("Gender"), GenderIdentity = Field("GenderIdentity"), Trans = Field("Trans") == "1", IsSelfCreated = true });
            return Answer(type, 0, "", new XElement("Login", "true"));
        }

        var user = Persons.FirstOrDefault(p => p.Email == Field("Email") && p.Password == Field("Pass"));
        if (user == null)
        {
            return Answer(type, 10, "Unknown email or wrong password.");
        }
        switch (type)
        {
            case "R0010":
                return Answer(type, 0, "", [new XElement("Login", "true"), .. PersonFields(user)]);
            case "R0011":
                var patient = Persons.FirstOrDefault(p => p.Uid == Field("PatientUID"));
                return patient == null ? Answer(type, 11, "Unknown person.") : Answer(type, 0, "", PersonFields(patient));
            case "R0020":
                Devices[Field("DeviceUID")] = request;
                return Answer(type, 0, "");
            case "R0100":
                return Answer(type, 0, "", new XElement("ImagePath", baseUrl + "/media/image.png"));
            case "R0101":
                return Answer(type, 0, "", new XElement("Video", Convert.ToBase64String(Media.Files["video.mp4"])));
            case "R0203":
                return Answer(type, 0, "", new XElement("Lessons", Lessons.Where(l => Field("SkuId") == "" || l.Sku == Field("SkuId")).Select(l => LessonElement(l, user, baseUrl))));
            case "R0301":
                if (!Uploads.ContainsKey(Field("RecordingUID")))
                {
                    return Answer(type, 31, "No file was uploaded for this recording.");
                }
                Recordings.Add(new Recording { Uid = Field("RecordingUID"), Person = user.Uid, Lesson = Field("LessonUID"), Remark = Field("Remark"), RecordingDate = Now });
                return Answer(type, 0, "");
            case "R0311":
                return Answer(type, 0, "", new XElement("Recordings", Recordings.Where(r => r.Person == user.Uid && r.Lesson == Field("LessonUID")).Select(r => RecordingElement(r, baseUrl))));
            case "R0331":
                foreach (var recording in Recordings.Where(r => r.Person == user.Uid && r.Uid == Field("RecordingUID")))
                {
                    recording.SltCommentReadDate = Now;
                }
                return Answer(type, 0, "");
            case "R0401":
                if (!int.TryParse(Field("Rating"), out var rating) || rating < 1 || rating > 5)
                {
                    return Answer(type, 41, "A rating is 1 to 5.");
                }
                Ratings[(Field("ObjectUID"), user.Uid)] = rating;
                return Answer(type, 0, "");
            case "R0501":
                return Answer(type, 0, "", new XElement("SessionUID", SessionWith(user, Field("ReceiverUID")).Uid));
            case "R0511":
                var session = Sessions.FirstOrDefault(s => s.Uid == Field("SessionUID") && (s.PersonA == user.Uid || s.PersonB == user.Uid)) ?? SessionWith(user, Field("ReceiverUID"));
                Messages.Add(new Message(Field("MessageUID"), session.Uid, user.Uid, int.TryParse(Field("StatusID"), out var status) ? status : 0, Now, Field("ChatText")));
                return Answer(type, 0, "", new XElement("SessionUID", session.Uid));
            case "R0502":
                var shared = Sessions.FirstOrDefault(s => s.Uid == Field("SessionUID") && (s.PersonA == user.Uid || s.PersonB == user.Uid));
                return Answer(type, 0, "", new XElement("Messages", Messages.Where(m => m.Session == shared?.Uid).Select(m => new XElement("Message",
                    new XElement("Uid", m.Uid), new XElement("Session", m.Session), new XElement("Sender", m.Sender), new XElement("Status", m.Status),
                    new XElement("DateSend", m.DateSend), new XElement("DateReceive", m.DateSend), new XElement("ChatText", m.ChatText)))));
            case "R0520":
                return Answer(type, 0, "", new XElement("Persons", Persons.Where(p => p.Uid != user.Uid && (user.IsTrainer ? p.Trainer == user.Uid : p.Uid == user.Trainer)).Select(p => PartnerElement(p, user))));
            case "R0801":
                return Answer(type, 0, "", new XElement("Assessments", Assessments.Where(a => a.Person == user.Uid).Select(a => new XElement("Assessment",
                    new XElement("Uid", a.Uid), new XElement("Person", a.Person), new XElement("Assessment", a.AssessmentUid), new XElement("SltComment", ""),
                    new XElement("InsertDate", a.InsertDate), new XElement("DescShort", a.DescShort), new XElement("Language", a.Language),
                    new XElement("QuestionsOpen", a.Questions.Count(q => q.Answer == null)), new XElement("QuestionsTotal", a.Questions.Count)))));
            case "R0802":
                var assessment = Assessments.FirstOrDefault(a => a.Uid == Field("PersAssessmentUID") && a.Person == user.Uid);
                var next = assessment?.Questions.FirstOrDefault(q => q.Answer == null);
                return Answer(type, 0, "", new XElement("Questions", next == null ? null : QuestionElement(assessment, next)));
            case "R0811":
                var question = Assessments.FirstOrDefault(a => a.Uid == Field("PersAssessmentUID") && a.Person == user.Uid)?.Questions.FirstOrDefault(q => q.Uid == Field("QuestionUID"));
                if (question == null)
                {
                    return Answer(type, 81, "Unknown question.");
                }
                question.Answer = Field("Answer");
                return Answer(type, 0, "");
            case "R0902":
                return Answer(type, 0, "", new XElement("HomeworkList", Homework.Where(h => h.Person == user.Uid).Select(h => new XElement("Homework",
                    new XElement("Uid", h.Uid), new XElement("Person", h.Person), new XElement("DateFrom", h.DateFrom), new XElement("Interval", h.Interval.ToString(CultureInfo.InvariantCulture)),
                    new XElement("DescLong", h.DescLong), new XElement("InsertDate", h.InsertDate), new XElement("NumOfEx", h.NumOfEx)))));
            case "R0932":
                var homework = Homework.FirstOrDefault(h => h.Uid == Field("HomeworkUID") && h.Person == user.Uid);
                if (homework == null)
                {
                    return Answer(type, 93, "Unknown homework.");
                }
                Exercises.Add(new Exercise(Field("ExerciseUID"), user.Uid, homework.Uid, Field("LessonUID"), Field("DateFrom"), Field("DateTo")));
                homework.NumOfEx++;
                return Answer(type, 0, "");
            case "R1000":
                return Answer(type, 0, "", new XElement("IapList", Packages.OrderBy(p => p.SortOrder).Select(PackageElement)));
            case "R1002":
                return Answer(type, 0, "", new XElement("PurchaseList", Purchases.Where(p => p.Person == user.Uid).Select(p => new XElement("Purchase",
                    new XElement("skuid", p.Sku), new XElement("os", p.Os), new XElement("isvalid", Flag(p.IsValid)), new XElement("validuntildate", p.ValidUntil),
                    new XElement("purchaseid", p.PurchaseId), new XElement("nochangeuntildate", p.PurchaseDate), new XElement("lastverifieddate", p.LastVerified)))));
            case "R1010":
                // One purchase a user and SKU: a new one replaces the earlier.
                Purchases.RemoveAll(p => p.Person == user.Uid && p.Sku == Field("SkuId"));
                Purchases.Add(new Purchase { Person = user.Uid, Sku = Field("SkuId"), Os = Field("OS"), PurchaseId = Field("PurchaseId"), IsValid = Field("PurchaseWasValid") == "1", ValidUntil = Field("DateValidUntil"), PurchaseDate = Field("DatePurchaseDate") });
                return Answer(type, 0, "");
            case "R1012":
                foreach (var purchase in Purchases.Where(p => p.Person == user.Uid && p.Sku == Field("SkuId")))
                {
                    purchase.IsValid = Field("PurchaseWasValid") == "1";
                    purchase.ValidUntil = Field("DateValidUntil");
                    purchase.LastVerified = Field("DateLastVerified");
                }
                return Answer(type, 0, "");
            default:
                return Answer(type, 99, "Unknown transaction type.");
        }
    }

    private static string Answer(string type, int errCode, string errDesc, params XElement[] payload)
    {
        var answer = new XElement("Object",
            new XElement("TransactionType", "A" + (type ?? "").TrimStart('R')),
            new XElement("ErrCode", errCode),
            new XElement("ErrDesc", errDesc),
            payload);
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + answer;
    }

    private XElement[] PersonFields(Person p) =>
    [
        new XElement("Uid", p.Uid), new XElement("Name", p.Name), new XElement("NameM", p.NameM), new XElement("NameF", p.NameF),
        new XElement("Mandant", Mandant), new XElement("Birthdate", p.Birthdate), new XElement("Gender", p.Gender),
        new XElement("GenderIdentity", p.GenderIdentity), new XElement("Trans", Flag(p.Trans)), new XElement("Trainer", p.Trainer),
        new XElement("IsTrainer", Flag(p.IsTrainer)), new XElement("IsAdmin", "0"), new XElement("IsActive", "1"),
        new XElement("IsSelfCreated", Flag(p.IsSelfCreated)), new XElement("IsValidated", Flag(!p.IsSelfCreated)),
    ];

    private string Rating(string objectUid)
    {
        var ratings = Ratings.Where(r => r.Key.Object == objectUid).Select(r => r.Value).ToList();
        return ratings.Count == 0 ? "0" : ratings.Average().ToString("0.0", CultureInfo.InvariantCulture);
    }

    private bool HasValidPurchase(Person user, string sku) =>
        Purchases.Any(p => p.Person == user.Uid && p.Sku == sku && p.IsValid && DateTime.TryParse(p.ValidUntil, CultureInfo.InvariantCulture, out var until) && until > DateTime.Now);

    private XElement LessonElement(Lesson l, Person user, string baseUrl)
    {
        var isFree = Packages.Any(p => p.Sku == l.Sku && p.IsFree);
        return new XElement("Lesson",
            new XElement("Uid", l.Uid), new XElement("Mandant", Mandant), new XElement("SkuId", l.Sku), new XElement("Language", l.Language),
            new XElement("Order", l.Order), new XElement("DescShort", l.DescShort), new XElement("DescLong", l.DescLong), new XElement("IsActive", "1"),
            new XElement("IsLocked", Flag(!isFree && !HasValidPurchase(user, l.Sku))), new XElement("IsFree", Flag(isFree)),
            new XElement("LastDone", Exercises.Where(e => e.Person == user.Uid && e.Lesson == l.Uid).Select(e => e.DateTo).LastOrDefault() ?? ""),
            new XElement("ImageUrl", baseUrl + "/media/" + l.Image), new XElement("VideoUrl", baseUrl + "/media/" + l.Video),
            new XElement("HasNewComment", Flag(Recordings.Any(r => r.Person == user.Uid && r.Lesson == l.Uid && r.SltComment != "" && r.SltCommentReadDate == ""))),
            new XElement("Rating", Rating(l.Uid)));
    }

    private XElement RecordingElement(Recording r, string baseUrl)
    {
        return new XElement("Recording",
            new XElement("Uid", r.Uid), new XElement("Mandant", Mandant), new XElement("Person", r.Person), new XElement("Lesson", r.Lesson),
            new XElement("DescShort", Lessons.FirstOrDefault(l => l.Uid == r.Lesson)?.DescShort ?? ""), new XElement("Remark", r.Remark),
            new XElement("RecordingDate", r.RecordingDate), new XElement("SltComment", r.SltComment), new XElement("SltCommentDate", r.SltCommentDate),
            new XElement("SltCommentReadDate", r.SltCommentReadDate), new XElement("IsNewRecording", Flag(r.SltComment == "")),
            new XElement("IsNewComment", Flag(r.SltComment != "" && r.SltCommentReadDate == "")), new XElement("RecordingUrl", baseUrl + "/recordings/" + r.Uid));
    }

    private Session SessionWith(Person user, string partnerUid)
    {
        var session = Sessions.FirstOrDefault(s => (s.PersonA == user.Uid && s.PersonB == partnerUid) || (s.PersonA == partnerUid && s.PersonB == user.Uid));
        if (session == null)
        {
            session = new Session(Guid.NewGuid().ToString(), user.Uid, partnerUid);
            Sessions.Add(session);
        }
        return session;
    }

    private XElement PartnerElement(Person p, Person user)
    {
        var session = Sessions.FirstOrDefault(s => (s.PersonA == user.Uid && s.PersonB == p.Uid) || (s.PersonA == p.Uid && s.PersonB == user.Uid));
        return new XElement("Person",
            new XElement("PersonUid", p.Uid), new XElement("Name", p.Name), new XElement("NameF", p.NameF), new XElement("Session", session?.Uid ?? ""),
            new XElement("LastMessage", Messages.Where(m => m.Session == session?.Uid).Select(m => m.DateSend).LastOrDefault() ?? ""),
            new XElement("Gender", p.Gender), new XElement("GenderIdentity", p.GenderIdentity), new XElement("IsTrans", Flag(p.Trans)),
            new XElement("TrainerUid", p.Trainer), new XElement("IsTrainer", Flag(p.IsTrainer)));
    }

    private static XElement QuestionElement(Assessment a, Question q) =>
        new XElement("Question",
            new XElement("PamUid", a.Uid), new XElement("AsmUid", a.AssessmentUid), new XElement("Question", q.Uid), new XElement("Remark", q.Remark),
            new XElement("Description", q.Description), new XElement("SortOrder", a.Questions.IndexOf(q) + 1), new XElement("Type", q.Type),
            new XElement("OptionMax", q.Options.Count),
            Enumerable.Range(1, 5).Select(i => new XElement("Option" + i, i <= q.Options.Count ? q.Options[i - 1] : "")),
            new XElement("QuestionsOpen", a.Questions.Count(x => x.Answer == null)), new XElement("QuestionsTotal", a.Questions.Count));

    private XElement PackageElement(Package p)
    {
        var trainer = Persons.FirstOrDefault(x => x.Uid == p.Trainer);
        return new XElement("Iap",
            new XElement("uid", p.Uid), new XElement("sku", p.Sku), new XElement("mandant", Mandant), new XElement("iaptype", p.IapType),
            new XElement("duration", p.Duration), new XElement("language", p.Language), new XElement("traineruid", p.Trainer),
            new XElement("trainername", trainer?.Name ?? ""), new XElement("trainernamef", trainer?.NameF ?? ""), new XElement("sortorder", p.SortOrder),
            new XElement("descshort", p.DescShort), new XElement("desclong", p.DescLong), new XElement("isactive", Flag(p.IsActive)),
            new XElement("isfree", Flag(p.IsFree)), new XElement("insertdate", p.InsertDate), new XElement("rating", Rating(p.Uid)));
    }
}
