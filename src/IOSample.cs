/*
 * Exercises the IOComponent that IORoot.findIO returns for "file_01". Start writes a record with a
 * name, a level, an "optional" hashtable and a "step" list, then reads it back and prints it.
 * Every five seconds Update raises the stored level by one, writes it, prints the name, level and
 * age, and reads again. Each method returns at once when findIO gives null.
 */
using System.Collections;
using simple;

public class IOSample : UnityEngine.MonoBehaviour 
{
    private void Start()
    {
        write();
        read();
    }

    private float _waitTime = 5;

    void Update()
    {
        // This counts down by frame time. The reset to 5 discards any overshoot past zero, so each
        // trigger comes roughly five seconds after the last.
        _waitTime -= UnityEngine.Time.deltaTime;
        if (_waitTime <= 0)
        {
            updateLevel();
            _waitTime = 5;
        }
    }

    protected void updateLevel()
    {
        IOComponent io = IORoot.findIO("file_01");
        if (io == null)
        {
            return;
        }

        // The level is read before the increment, so the printed value is the old one. If 4 is
        // stored, 5 is written and 4 is printed.
        int level = io.get<int>("level");
        io.set("level", level + 1);
        io.write();

        string name = io.get<string>("name");
        Hashtable optional = io.get<Hashtable>("optional");
        // This is an unboxing cast. It throws if "optional" is missing, or if its "age" entry is
        // absent or is not a boxed int.
        int age = (int)optional["age"];
        UnityEngine.MonoBehaviour.print(name + ", " + level + "," + age);

        read();
    }

    protected void write()
    {
        IOComponent io = IORoot.findIO("file_01");
        if (io == null)
        {
            return;
        }

        io.add("name", "John");
        io.add("level", 4);

        Hashtable ht = new Hashtable();
        ht.Add("age", 10);

        bool gender = false;
        ht.Add("gender", gender);

        io.add("optional", ht);

        ArrayList list = new ArrayList();
        list.Add(5);
        list.Add(10);
        io.add("step", list);

        io.write();
    }

    protected void read()
    {
        IOComponent io = IORoot.findIO("file_01");
        if (io == null)
        {
            return;
        }

        io.read();
        io.printData("Read Data");
    }
}
