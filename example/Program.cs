// The console start. Its optional argument is the screen's aspect, as W:H or as width / height (9:16 by
// default); then each line of standard input is a command (see Menu.Execute).
using System;
using System.Globalization;

var aspect = (args.Length > 0 ? args[0] : "9:16").Split(':');
float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
Menu.Start(aspect.Length == 2 ? Number(aspect[0]) / Number(aspect[1]) : Number(aspect[0]));
for (string line; (line = Console.ReadLine()) != null;)
    Menu.Execute(line);
