-- Table of the online highscores (HighscoreManager.HighscoreData rows).
CREATE TABLE IF NOT EXISTS `g001-16` (
    `id` INT AUTO_INCREMENT PRIMARY KEY,
    `name` VARCHAR(255),
    `score` INT,
    `shipA` INT,
    `shipB` INT,
    `turretA` INT,
    `turretB` INT
);
