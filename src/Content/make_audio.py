#!/usr/bin/env python3
"""Writes the silent placeholder XACT files that Game1.Initialize opens: audio.xgs (categories
Global, Default, Music), Wave Bank.xwb (one short silent 16-bit mono PCM wave) and
Sound Bank.xsb (one simple cue per name the game plays; track0, ambient and wind loop in Music).
Run it from this folder; its output is committed, so building needs no Python."""
import struct

BANK = b'Wave Bank'
LOOPING = ['track0', 'ambient', 'wind']
ONE_SHOT = ['sniper_intro', 'beep', 'click', 'load', 'move', 'nav', 'score', 'scream', 'sniper',
            'sniper_bad1', 'sniper_bad2', 'sniper_cell1', 'sniper_cell2', 'sniper_nice1',
            'sniper_nice2', 'sniper_nice3', 'sniper_person', 'sniper_slow', 'sniper_trial',
            'thud', 'wound']
GLOBAL, DEFAULT, MUSIC = 0, 1, 2
ZERO_DB = 0xB4

# Settings: a 77-byte header, then 10 bytes a category, then the category names.
names = b'Global\0Default\0Music\0'
cats = b''.join(struct.pack('<BHHBHBB', 0xFF, 0, 0, 0, 0xFFFF, ZERO_DB, 0) for _ in range(3))
head = struct.pack('<4sHHHIIBHHHHHHH', b'XGSF', 46, 42, 0, 0, 0, 3, 3, 0, 0, 0, 0, 0, 0)
cats_at = len(head) + 44
offsets = [cats_at, 0, 0, 0, 0, 0, cats_at + len(cats), 0, 0, 0, 0]
open('audio.xgs', 'wb').write(head + struct.pack('<11I', *offsets) + cats + names)

# Wave bank: version 46, header version 44, five segments; one entry of PCM at 22050 Hz.
rate, samples = 22050, 2205
wave = bytes(samples * 2)
fmt = 0 | (1 << 2) | (rate << 5) | (2 << 23) | (1 << 31)
data = struct.pack('<II64sIIIII', 0, 1, BANK, 24, 64, 4, 0, 0)
meta = struct.pack('<iiiiii', samples << 4, fmt - (1 << 32), 0, len(wave), 0, samples)
data_at = 12 + 40
meta_at = data_at + len(data)
play_at = meta_at + len(meta)
segments = [data_at, len(data), meta_at, len(meta), 0, 0, 0, 0, play_at, len(wave)]
open('Wave Bank.xwb', 'wb').write(struct.pack('<4sII10I', b'WBND', 46, 44, *segments) + data + meta + wave)

# Sound bank: a 74-byte header, the wave bank name table, the cues (5 bytes each: flags and the
# sound's offset), the sounds and the cue names.
cues = ONE_SHOT + LOOPING
table_at = 74
cues_at = table_at + 64
sounds_at = cues_at + 5 * len(cues)
sounds, cue_table = b'', b''
for name in cues:
    cue_table += struct.pack('<BI', 0, sounds_at + len(sounds))
    if name in LOOPING:
        # A complex sound with one clip whose single PlayWave event loops for ever (255).
        clip_at = sounds_at + len(sounds) + 10 + 9
        sounds += struct.pack('<BHBhBHB', 1, MUSIC, ZERO_DB, 0, 0, 0, 1)
        sounds += struct.pack('<BIHH', ZERO_DB, clip_at, 0, 0)
        sounds += struct.pack('<BIHBBHBBHH', 1, 1, 0, 0, 0, 0, 0, 255, 0, 0)
    else:
        sounds += struct.pack('<BHBhBHHB', 0, DEFAULT, ZERO_DB, 0, 0, 0, 0, 0)
cue_names = b''.join(n.encode() + b'\0' for n in cues)
names_at = sounds_at + len(sounds)
head = struct.pack('<4sHHHIIBHHHHBHHH', b'SDBK', 46, 43, 0, 0, 0, 1, len(cues), 0, 0, len(cues), 1,
                   len(cues), len(cue_names), 0)
offsets = [cues_at, 0, names_at, 0, 0, 0, table_at, 0, 0, sounds_at]
open('Sound Bank.xsb', 'wb').write(head + struct.pack('<10I', *offsets) + BANK.ljust(64, b'\0')
                                   + cue_table + sounds + cue_names)
