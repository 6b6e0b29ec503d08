# Writes dialogue.xnb, the blank placeholder that stands in for each Yarn project the game loads
# (Content.Load<YarnProject>("dialogue/" + path); the build copies it under each name that
# dialogues.txt lists): the content that Calratec.Dialogue.YarnProjectReader reads, holding the node
# that the dialogues start ("Start") with one line, whose text is its key, and then its end. The key
# holds no colon (the text before it would read as a speaker's name) and no '<' (the typewriter
# reads it as a command).
#   Run: python3 dialogue.py
import struct

from effect import string  # a string as the content reader reads it: its 7-bit encoded length, then UTF-8


LINE = "line_Start"
# One reader (its type name, version 0), no shared resources, the project read by reader 1.
content = (b"\x01" + string("Calratec.Dialogue.YarnProjectReader, Calratec") + struct.pack("<i", 0) + b"\x00\x01"
           + struct.pack("<i", 1) + string("Start") + struct.pack("<i", 1) + string(LINE) + string(LINE))
with open("dialogue.xnb", "wb") as f:
    f.write(b"XNBd\x05\x00" + struct.pack("<i", len(content) + 10) + content)
