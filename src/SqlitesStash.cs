/*
 * Manages the stash table in the shared SQLite file. Its rows hold an item name with counts, a
 * lock flag, coin and exp values, a factory name, a level and two long descriptive texts. Start
 * opens the connection, and each press of L runs Select to log key columns of every row.
 * CreateTable, Insert and DestoryTable share that connection and the command field, which is
 * rebuilt and disposed for each statement.
 */
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;

public class SqlitesStash : MonoBehaviour
{
    private SqliteConnection connection;
    private SqliteCommand command;

    void Start()
    {
        Open();
    }
    /// <summary>
    /// Only the frame when L goes down counts, so one press gives one Select. Open has already run
    /// in Start before any Update.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            Select();
        }
    }

    void CreateTable()//创建表格
    {
        // The table has fifteen columns. Select reads them by position, so their order here fixes
        // the indexes used there; for example, time is 5 and factory is 8.
        command = new SqliteCommand("create table if not exists stash(uid integer primary key autoincrement,name text,num integer,islocked bool,volume integer,time double,materials text,materialsnum text,factory text,goldcoin integer,coin integer,exp integer,introduce text,technology text,level integer)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

    }
    /// <summary>
    /// This fails with an exception when stash does not exist, since IF EXISTS is absent.
    /// </summary>
    void DestoryTable()//丢弃表格
    {
        command = new SqliteCommand("drop table stash", connection);
        command.ExecuteNonQuery();
        command.Dispose();
    }


    /// <summary>
    /// Each call adds seven rows, and a later call adds the same seven again under new uid values.
    /// Every row sets num to 0 and islocked to false. Each materials value has as many
    /// space-separated entries as its materialsnum; for example, 'wood 螺钉' with '6 10' gives two of
    /// each.
    /// </summary>
    void Insert()//插入
    {

        // The \n escapes in these C# strings become real line breaks inside the SQL literals, so
        // introduce and technology are stored as multi-line text.
        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('维也纳咖啡椅',0,false,1,30,'wood 螺钉','6 10','Furniture',42,42,21,'设计师：米歇尔•托纳\n设计时间：1859年\n设计风格：古典主义\n故事：1796年，托纳出生在德国西部莱茵河畔一个风景如画的小镇，他的梦想是用最简便的方法、最快的速度、最省的材料大规模生产外观漂亮的木头椅子。1830年代他开始研发热弯木工艺，1859年他在第4号椅的基础上研制出第14号椅（Stuhl Nr. 14），并在1867年的巴黎世博会上一举夺得金奖。相比之前的设计，托纳把卷草装饰也省略了，使得整个设计没有一丝冗余的部分：六根曲木，十个螺丝钉，两个螺母是一把第14号椅的全部零配件。每一个零件都可以用同型号的零件替换，人们可以很容易地把这些部件组装起来，又可以很容易把一张椅子拆卸成独立的部件。','主要工艺：thonet曲木制作工艺\n木材切割：将山毛榉木加工成杆。山毛榉的木材纤维较短，特别适合曲木的加工。掌握好木材纤维方向至关重要，如果弯曲时逆着木材纤维方向，木材就会断裂。\n高压蒸汽：木材在超过100摄氏度的温度下蒸制，在压力下蒸约六小时。由于高压，蒸汽被压入木材，直到饱和。高温使山毛榉杆变得极有弹性，这是曲木制作的重要前提。\n弯曲准备：木材现被置于特制的模具中，一条钢带紧贴于木材外侧对木材起到支撑作用，防止木材纤维断裂。\n制作成型：现在开始弯曲木材：弯管机将木材两侧向内弯曲70度，为了制作出后腿细微的外部曲线，则将木杆尾部轻微弯曲一定方向，接着把木材固定在弯曲模内。著名的维也纳咖啡椅（14号椅），至少需要两弯管机，thechair（209号椅）的靠背甚至需要四位师傅一起制作。\n干燥：为了使弯曲的靠背保持它的新形式，弯曲模具中的木材需要在干燥室中放置两天。干燥后，只会有少量的湿度留在木材内，这个时候就可以将木材从模具中取出了。\n最后的修饰：在此生产步骤之后，靠背的处理将继续进行。首先，用砂纸打磨木头，直到表面像天鹅绒一样柔软细腻;然后，它被组装成一个完成的椅子与其他组件。最后，木材被染色或上漆。',1)", connection);
        command.ExecuteNonQuery();
        command.Dispose();
        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('高背椅',0,false,1,60,'wood 螺钉','8 10','Furniture',76,76,38,'设计师：麦金托什（Charles Rennie Mackintosh）\n设计时间：1905\n设计风格：高直式\n相关故事：1904年为克兰斯顿小姐家设计的这张优雅而精细非凡的椅子是麦金托什的代表作之一。高抬的椅背略有变化，顶端是平整的水平线，靠背板上点缀着紫色玻璃片。这件作品与众不同的是一直延伸至地面的中背板，其横段面向下的方向还发生了变化。典雅的扶手向前倾斜，其断面由方形变成扁形。下面是附加的椅垫和拱形挡板。虽然麦金托什和维也纳“分离派” 成员在很多方面都与新艺术运动相呼应，不少设计史家也 将他们划入新艺术的范畴。但与别的新艺术流派相比，他们的设计更接近于现代主义。“青春风格” 几何因素的形式构图在他们手中进一步简化成了直线和方格，这预示着机器美学的出现。\n主要材料：木头，玻璃','高背椅工艺\n工艺',1)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        // An ASCII apostrophe added to these long texts would end the SQL literal early; the
        // quotes used inside are the “ ” kind.
        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('切普代尔椅',0,false,1,60,'wood 螺钉','8 8','Furniture',76,76,38,'设计师：切普代尔（Thomas Chippendale）\n设计时间：18世纪\n设计风格：新古典主义\n相关故事：托马斯·切普代尔 (1718-1779）所代表的齐彭戴尔风格是当时设计界的主流，同时也打破了长期以来以君主名字为家具风格命名的惯例，第一次以一个平民的身份，用自己的名字为某种家具风格命名。齐彭代尔对各国家具工艺都作过广泛研究，是18世纪英国最杰出的家具设计家和制作家,被誉为“欧洲家具之父”。 1754年，出版了样本图集《绅士与家具指南》，内部插图包含多种风格，作为公司的广告宣传，为新兴的商人阶层提供了使其能炫耀财富和情趣的饰品。\n切普代尔有名的风格之一：出自中国的所谓“中国式”这种风格是随着东方贸易的开展而发展起来的，在1750-1760年间成为女性闺房中极为时髦的式样\n主要材料：木','设计工艺：新古典主义十分讲究合适的比例以及严格的视觉效果，16把切普代尔生产的椅子的所有靠背均不同，但椅腿都遵循一种基本形式：前腿是直的，后腿略为向外弯曲，可以看出一种肯定的结构逻辑意识。他取消了毛纺面料包覆椅背的作法，改用木板透雕的靠背，既轻巧又美观，受到家具界的极大推崇。 按照靠背的特点可分为三种：梯状背，薄板 透雕靠背，阿利斯靠背（采用中式风格或哥特式 风格窗头花格式为构图方式）。',2)", connection);
        command.ExecuteNonQuery();
        command.Dispose();
        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('机器座椅',0,false,1,80,'wood 螺钉','10 12','Furniture',90,90,45,'设计师：霍夫曼（Josef Hoffman）维也那分离派\n设计时间：1905\n设计风格：新古典主义\n相关故事：Sitzmaschine意为用来坐的机器，是约瑟夫·霍夫曼为普克斯多夫疗养院内豪华的健康温泉洗浴馆而设计的。这也是机器化生产概念渗入到设计新主题之中的一个重要例子。\n这把椅子自身也具备机械化的功能——其靠背的倾斜角度可以调节，由扶手后方带有球状疙瘩的小立柱来支撑。这款扶手躺椅通过一根木棍和卡口，实现了可调节斜度的靠背，并在座椅下方隐藏了一个可拉出的脚凳，是现代扶手靠背躺椅的鼻祖。当然，相对于这些名义上的实用功能而言，机器座椅的成名主要还是因为它那简洁的几何抽象造型。\n主要材料：木','相关工艺：尽管机器坐椅无疑继承了艺术与手工艺运动时期菲利普·韦伯（1831-1915)在1866年设计的莫里斯椅形态，但它那理性主义的造型与结构显示出设计者的目光已经牢牢地瞄准了机械时代。从山毛榉木制成的流线型扶手、带有格栅的无花果木核方形板以及靠前上的镂空方格等方面来看，机器坐椅的灵感显然来自于带式发动机的驱动构件。',2)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('王后牌陶器',0,false,1,60,'陶土','2','Pottery',70,70,45,'设计师：魏德伍德（Wedgwood）\n设计时间：1760年\n设计风格：新古典主义\n故事：奶油陶器在1760年代诞生，顾名思义，这种陶器整体呈奶油色，是简洁优雅的新古典主义风格，并且质量上乘，轻盈又耐用。最初奶油陶器为纯色，没有其他装饰，之后又有了新的转印和手绘结合的装饰图案。原本在那个时期奶油色会被认为是一种瑕疵，但这个系列诞生之后大受欢迎，不仅满足了当时中产阶级对优质餐具的需求，也长期引领了奶油色餐具的流行风潮。随后，奶油陶器受到了当时英国王后夏洛特的赞赏，更是得到了“女王的陶器”这个名称。\n主要材料：陶土','主要工艺：18世纪中叶，英国陶瓷工艺的两大革新\n1.通过洗的方法及改善淘泥混合比使陶更洁白，使之接近于瓷器\n2.在模具中重复浇注泥浆的成型方法\n意义：重复浇模的准确性，使产品形态不再由操作工人负责，生产的质量完全取决于 原型的设计，因此熟练的模型师和设计师很受重视',2)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        // '钢' here and '钢板' in the next row are also row names in the semi table.
        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('保尔顿烛台',0,false,2,30,'钢','2','Hardware',20,20,10,'相关人物：保尔顿 (Matthew Bowlton)\n设计时间：1905\n相关故事：保尔顿的设计方法是迎合市场的流行趣味。他写道:“时尚与这些产品有极大关系，目前时尚的特点 是采用流行的优雅装饰而不是擅自创造新的装饰。”有时尚性和价格便宜成为商业成功的信条。崇 尚时髦的市场需要有广泛的选择，由于保尔顿的产品也在国际市场上销售，因而特别注意不同市场 上的不同需要和不同爱好。在他的产品中，既有仿洛可可式风格的水瓶，也有新古典风格 的简洁优雅的烛台，体现了保尔顿多样化的市场策略。在索活整理出来的设计图集中包罗了多种源流的纹样。','保尔顿烛台工艺\n工艺',2)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

        command = new SqliteCommand("insert into stash(name,num,islocked,volume,time,materials,materialsnum,factory,goldcoin,coin,exp,introduce,technology,level) values('彼得贝伦斯水壶',0,false,2,45,'钢板','3','Hardware',20,20,10,'设计师：彼得·贝伦斯（Peter Behrens）\n设计时间：1900左右\n设计风格：青春风格\n相关故事：彼得·贝伦斯，德国现代主义设计的重要奠基人之一，著名建筑师，工业产品设计的先驱，“德国工业同盟”的首席建筑师。彼德·贝伦斯是德国工业同盟最著名的设计师，被誉为“第一位现代艺术设计师”。他出生于汉堡，曾在艺术学院学习绘画，1891年后在慕尼黑从事书籍插图和木版画创作，后改学建筑。l893年成为慕尼黑“青春风格”组织的成员，期间他接受了当时的激进艺术的影响。1900年黑森大公召他到达姆施塔特艺术新村，在那里他由艺术转向了建筑。1903年他被任命为迪塞尔多夫艺术学校的校长，在学校推行设计教育改革。\n主要材料：钢','相关工艺：采用了模块化设计理念，为用户提供了三种不同的壶身、两种壶盖、两种手柄还有两种底座，可以组合出24种样式，大大提升了材料的实用性，用户喜欢什么样的可以自己选择搭配，且全都是批量化生产的标准件，价格也十分亲民。\n设计完全遵循功能主义，基本摈弃了繁琐的装饰，强调产品的外形结构和良好的功能，在功能和技术表现基础上，追求形式的简约；偏好几何形状和无装饰表面；水壶的金属表皮代表着工业化、现代化，象征着未来。',2)", connection);
        command.ExecuteNonQuery();
        command.Dispose();

    }

    void Select()//表格查询函数
    {
        // Upper-case STASH still matches the stash table, as SQLite table names ignore case.
        command = new SqliteCommand("SELECT * FROM STASH", connection);
        SqliteDataReader sqliteDataReader = command.ExecuteReader();

        // Columns 0, 1, 2, 5, 6, 7 and 8 are read. islocked, volume, the coin and exp values, the
        // two texts and level are not logged. GetInt32 works on num because every inserted num is
        // an integer.
        while (sqliteDataReader.Read())
        {
            int uid = sqliteDataReader.GetInt32(0);
            string name = sqliteDataReader.GetString(1);
            int num = sqliteDataReader.GetInt32(2);
            double time = sqliteDataReader.GetDouble(5);
            string materials = sqliteDataReader.GetString(6);
            string materialsnum = sqliteDataReader.GetString(7);
            string factory = sqliteDataReader.GetString(8);
            Debug.Log("uid:" + uid + " name:" + name + " num:" + num + " time:" + time + " materials:" + materials + " materialsnum:" + materialsnum + " factory:" + factory);
        }
        // Closing the reader before disposing the command leaves nothing open between presses of
        // L.
        sqliteDataReader.Close();
        command.Dispose();
    }



    void Open()
    {
        // This is the same database file the other Sqlites classes use, so all four tables live in
        // one file.
        string dbPath = Application.dataPath + @"/SaveFiles/sqlitedata.db";
        connection = new SqliteConnection(@"Data Source=" + dbPath);
        connection.Open();
    }
    void Close()
    {
        connection.Close();
    }
}
